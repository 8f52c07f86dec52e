/*
 * Interface matching Java's Result, which exposes getStatus for the call's Status.
 */
namespace Com.Google.Android.Gms.Common.Api
{

public interface Result {



    // Signatures
    // Lcom/google/android/gms/common/api/Status;           getStatus();            
    Status getStatus();
}

}
