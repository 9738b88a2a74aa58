// This file is auto-generated. Do not modify.

using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
/// <summary>
/// Play Games player statistics returned by a stats load.
/// </summary>
public interface PlayerStats {

float getAverageSessionLength();
int getDaysSinceLastPlayed();
int getNumberOfPurchases();
int getNumberOfSessions();
float getSessionPercentile();
float getSpendPercentile();
}/*com.google.android.gms.games.stats.PlayerStats*/}
