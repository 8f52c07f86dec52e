/*
 * Player statistics API: loadPlayerStats takes a GoogleApiClient and a forceReload flag and
 * returns a PendingResult that yields a Stats_LoadPlayerStatsResultObject.
 */
namespace Com.Google.Android.Gms.Games.Stats
{

public interface Stats {

    // Signatures
    // (Lcom/google/android/gms/common/api/GoogleApiClient;Z)Lcom/google/android/gms/common/api/PendingResult<Lcom/google/android/gms/games/stats/Stats$LoadPlayerStatsResult;>;        loadPlayerStats(com.google.android.gms.common.api.GoogleApiClient, boolean)  ;
    Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool forceReload);
}
}
