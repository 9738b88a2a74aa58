// This file is auto-generated. Do not modify.

using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
/// <summary>
/// Check getStatus before reading getPlayerStats.
/// </summary>
public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {

PlayerStats getPlayerStats();
}/*com.google.android.gms.games.stats.Stats.LoadPlayerStatsResult*/}
