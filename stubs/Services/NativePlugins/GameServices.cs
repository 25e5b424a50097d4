// Stand-in for VoxelBusters NativePlugins game services (Game Center / Play Games): available, but the player is never signed in.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope { ALL_TIME }

    public class LocalUser
    {
        public delegate void AuthenticationCompletion(bool _success, string _error);

        public bool IsAuthenticated { get { return false; } }

        public void Authenticate(AuthenticationCompletion _onCompletion)
        {
            Debug.Log("GameServices: sign-in failed");
            _onCompletion?.Invoke(false, GameServices.NotSignedIn);
        }
    }

    public class GameServices
    {
        public delegate void ReportScoreCompletion(bool _success, string _error);
        public delegate void GameServiceViewClosed(string _error);

        internal const string NotSignedIn = "The local user is not signed in.";

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable() { return true; }

        public void ReportScoreWithGlobalID(string _leaderboardGID, long _score, ReportScoreCompletion _onCompletion)
        {
            _onCompletion?.Invoke(false, NotSignedIn);
        }

        public void ShowLeaderboardUIWithGlobalID(string _leaderboardGID, eLeaderboardTimeScope _timeScope, GameServiceViewClosed _onCompletion)
        {
            _onCompletion?.Invoke(NotSignedIn);
        }
    }
}
