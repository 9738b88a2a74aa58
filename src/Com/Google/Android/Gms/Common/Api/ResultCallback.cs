// This file is auto-generated. Do not modify.

using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result {

/// <summary>
/// Receives the result once the pending call completes.
/// </summary>
void onResult(R arg_Result_1);
}/*com.google.android.gms.common.api.ResultCallback*/}
