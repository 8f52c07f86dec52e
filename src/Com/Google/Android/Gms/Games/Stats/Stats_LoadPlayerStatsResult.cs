/*
 * Result of loading player stats, adding getPlayerStats to the getStatus it inherits from Result.
 */
namespace Com.Google.Android.Gms.Games.Stats
{

public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {



    // Signatures
    // ()Lcom/google/android/gms/games/stats/PlayerStats;                 getPlayerStats();       
    PlayerStats getPlayerStats();
}

}
