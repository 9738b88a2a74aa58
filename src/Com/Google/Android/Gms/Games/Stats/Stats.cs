// This file is auto-generated. Do not modify.

using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
public interface Stats {

/// <summary>
/// The bool is the Play Games forceReload flag for this load.
/// </summary>
Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1,  bool arg_bool_2);
}/*com.google.android.gms.games.stats.Stats*/}
