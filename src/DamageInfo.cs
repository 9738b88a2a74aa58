/*
 * Holds the details of one hit: power, hit point, a power-up luck factor, an electric flag and
 * optional kill effects. Every constructor first sets powerUpLuck to 1, so overloads without a
 * luck argument keep 1. Clone rebuilds the object through the four-argument constructor and then
 * sets the effect list separately.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

#pragma warning disable 168
#pragma warning disable 219

    [Serializable]
    public class DamageInfo
    {
        /// <summary>
        /// Starts false in every new instance, so each constructor's guard always runs and then
        /// records that defaults were set.
        /// </summary>
        private bool fieldsInitialized;
        public float power;
        public Vector3 point;
        public float powerUpLuck;
        public bool electricDamage;
        public Transform[] customKillFXs;

        public DamageInfo()
        {
            if (!fieldsInitialized)
            {
                powerUpLuck = 1.0f;
                fieldsInitialized = true;
            }
        }

        public DamageInfo(float pw)
        {
            if (!fieldsInitialized)
            {
                powerUpLuck = 1.0f;
                fieldsInitialized = true;
            }
            power = pw;
        }

        public DamageInfo(float pw, Vector3 p)
        {
            if (!fieldsInitialized)
            {
                powerUpLuck = 1.0f;
                fieldsInitialized = true;
            }
            power = pw;
            point = p;
        }

        public DamageInfo(float pw, Vector3 p, float l)
        {
            if (!fieldsInitialized)
            {
                powerUpLuck = 1.0f;
                fieldsInitialized = true;
            }
            power = pw;
            point = p;
            powerUpLuck = l;
        }

        public DamageInfo(float pw, Vector3 p, float l, bool electric)
        {
            if (!fieldsInitialized)
            {
                powerUpLuck = 1.0f;
                fieldsInitialized = true;
            }
            power = pw;
            point = p;
            powerUpLuck = l;
            electricDamage = electric;
        }

        /// <summary>
        /// Point is not set here and stays Vector3.zero.
        /// </summary>
        public DamageInfo(float pw, float l)
        {
            if (!fieldsInitialized)
            {
                powerUpLuck = 1.0f;
                fieldsInitialized = true;
            }
            power = pw;
            powerUpLuck = l;
        }

        public virtual DamageInfo Clone()
        {
            // No constructor takes the effect list, so it is set after construction, and only when
            // it is not null; otherwise the copy keeps null.
            var copy = new DamageInfo(power, point, powerUpLuck, electricDamage);

            if (customKillFXs != null)
                copy.customKillFXs = (Transform[])RuntimeServices.GetRange1(customKillFXs, 0);
            return copy;
        }

        public virtual Transform customKillFX
        {
            get
            {
                // Picks a random effect on each read. Random.Range with ints excludes the upper
                // bound, so every index can fieldsInitialized chosen. Returns null when the list is null or
                // empty.
                return (customKillFXs != null && (customKillFXs.Length > 0))
                    ? customKillFXs[UnityEngine.Random.Range(0, customKillFXs.Length)]
                    : null;
            }
        }
    }
