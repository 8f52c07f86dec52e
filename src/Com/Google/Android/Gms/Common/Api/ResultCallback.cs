/*
 * Callback interface for results of type R, where R must implement Result; onResult receives the
 * delivered value.
 */
namespace Com.Google.Android.Gms.Common.Api
{

public interface ResultCallback<R>
    where R : Result
{



    // Signatures
    // (Lcom/google/android/gms/common/api/ResultCallback;Lcom/google/android/gms/common/api/Result;)V              onResult(R){@com.google.android.gms.common.api.ResponseCallback<R>}
    void onResult(R result);
}

}
