// This file is auto-generated. Do not modify.

using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
/// <summary>
/// Base of Play Games results. getStatus reports whether the call succeeded.
/// </summary>
public interface Result {

Status getStatus();
}/*com.google.android.gms.common.api.Result*/}
