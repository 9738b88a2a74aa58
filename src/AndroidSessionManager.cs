using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


/// <summary>
/// Wraps sign-in and the leaderboard and achievement screens of the Play Games service; all calls
/// go through PlayGamesPlatform.Instance.
/// </summary>
public class AndroidSessionManager : MonoBehaviour {

    ////
    // This method gets called at the beginning of the game.
    // This implements automatic login (Login without clicking on G+ login button)
    //
    ////
    public void Awake () {
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate must run before any call to PlayGamesPlatform.Instance below, so it has to stay
        // ahead of the auto sign-in.
        PlayGamesPlatform.Activate();

        //try to auto login
        AuthenticateAndroid(1);
    }

    //////
    // This method is used to authenticate user in the native Android G+ Login
    // Method handles authentication with google services
    ////
    public void AuthenticateAndroid(int unused){

        PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
            if (success)
            {
                Debug.Log("Successful logging in google services");
            }
            else
            {
                Debug.Log("Logging in google services failed");
            }
        });

    }

    //////
    // This method is used to check if user is already authenticated with google
    // This method is used mainly for Leaderboards and Achievements
    ////
    public bool IsUserAuthenticatedAndroid(int unused){

        return PlayGamesPlatform.Instance.localUser.authenticated;
    }

    ////
    // This method is used for showing native Android Leaderboards UI
    // If user is not logged in to google, authentication is made and the UI is shown on success
    ////
    public void ShowLeaderboardsAndroid(int unused){

        if(PlayGamesPlatform.Instance.localUser != null){
            Debug.Log("Istnieje local user");
        } else {
            Debug.Log("Local user nie istnieje");
        }

        // localUser is read here even when the null check above found it null, so the log lines
        // above do not guard anything.
        Debug.Log("Authenticated:"+PlayGamesPlatform.Instance.localUser.authenticated);

        if(PlayGamesPlatform.Instance.localUser.authenticated){
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
          
        } else {
           
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("Successful logging in google services");
                    PlayGamesPlatform.Instance.ShowLeaderboardUI();
                }
                else
                {
                    Debug.Log("Logging in google services failed");
                }
            });
        }
    }

    ////
    // This method is used for showing specifiv Leaderboard UI
    // If user is not logged in to google, authentication is made and the UI is shown on success
    ////
    public void ShowSpecificLeaderboardsAndroid(string leaderboardId){

        if(PlayGamesPlatform.Instance.localUser != null){
            Debug.Log("Istnieje local user");
        } else {
            Debug.Log("Local user nie istnieje");
        }

        if(PlayGamesPlatform.Instance.localUser.authenticated){
            Debug.Log("Authenticated:"+PlayGamesPlatform.Instance.localUser.authenticated);
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
        } else {
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("Successful logging in google services");
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
                }
                else
                {
                    Debug.Log("Logging in google services failed");
                }
            });
        }
    }

    ////
    // This method is used for showing native Android Achievements UI
    // If user is not logged in to google, authentication is made and the UI is shown on success
    ////
    public void ShowAchievementsAndroid(int unused){

        if(PlayGamesPlatform.Instance.localUser != null){
            Debug.Log("Istnieje local user");
        } else {
            Debug.Log("Local user nie istnieje");
        }

        Debug.Log("Authenticated:"+PlayGamesPlatform.Instance.localUser.authenticated);

        if(PlayGamesPlatform.Instance.localUser.authenticated){
            PlayGamesPlatform.Instance.ShowAchievementsUI();
          
        } else {

            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("Successful logging in google services");
                    PlayGamesPlatform.Instance.ShowAchievementsUI();
                }
                else
                {
                    Debug.Log("Logging in google services failed");
                }
            });
        }
    }

    ////
    // This method is used to Post Achievement Obtained Actions
    // If user is not logged in to google, nothing is posted
    ////
    public void PostAchievementAndroid(string achievementID){
        if(PlayGamesPlatform.Instance.localUser.authenticated){
            PlayGamesPlatform.Instance.ReportProgress(achievementID, 100.0f, (bool success) => {
            });
        }
    }


    //////
    // Method allows to post obtaining incremental achievements (achievements, which are obtained after few actions, i.e. - Complete 10 quests - to obtain achievement
    ///
    ///
    public void PostIncrementalAchievementAndroid(string data){
        if(PlayGamesPlatform.Instance.localUser.authenticated){
            char[] delimiterChars = {' '};
            string[] split = data.Split(delimiterChars);

            // The count may be fractional (a percentage); it is rounded. The result callback is
            // ignored.
            PlayGamesPlatform.Instance.IncrementAchievement(split[0], Convert.ToInt32(Convert.ToSingle(split[1])), (bool success) => {
            });
        }
      
    }

    ////
    // This method is used to Post Score Data to specific Leaderboard Id
    // If user is not logged in to google, nothing is posted
    ////

    public void ReportScoreAndroid(string data){

        if(PlayGamesPlatform.Instance.localUser.authenticated){

            char[] delimiterChars = {' '};
            string[] split = data.Split(delimiterChars);

            Debug.Log("score: "+Convert.ToInt64(split[0])+" "+split[1]);
            PlayGamesPlatform.Instance.ReportScore(Convert.ToInt64(split[0]), split[1], (bool success) => {
            });
        }
      
    }
}
