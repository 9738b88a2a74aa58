/*
 * Component holding a hidden GUID, an id and a GameObject reference, plus an autoReconnect flag
 * shown in the inspector.
 */
using UnityEngine;
using System;

[Serializable]
[ExecuteInEditMode()]
public class ModelLink : MonoBehaviour {
  [HideInInspector] public string modelGUID;
  [HideInInspector] public int modelId;
  [HideInInspector] public GameObject model;
  public bool autoReconnect = false;
}
