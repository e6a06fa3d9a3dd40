/*
 * Turns a stage and level pair into a zero-padded stage label and forwards screen views and stage
 * events (play, clear, hint, exit) to the Belravio analytics manager instance, which must be set
 * before any of these calls.
 */
using Belravio;

/// <summary>
/// Static entry points that use the Belravio analytics manager instance, which must be initialized
/// first.
/// </summary>
public class AnalyticsManager
{
    /// <summary>
    /// Sent as the "version" parameter with play_stage, clear_stage and exit_stage, but not with
    /// use_hint.
    /// </summary>
    const string stageVersion = "2";
    /// <summary>
    /// ほぼ１階層の名前
    /// </summary>
    /// <param name="screenName">Screen name.</param>
    public static void ViewScreen( string screenName )
    {
        Belravio.AnalyticsManager.Instance.LogScreen( screenName );
    }

    public static void PlayStage( int stage , int level )
    {
        // Stage 3, level 7 gives "03-007"; the D2 and D3 formats only pad, so stage 123 still
        // prints all three digits as "123".
        var stageName = string.Format( "{0:D2}-{1:D3}" , stage , level );
        Belravio.AnalyticsManager.Instance.LogEvent( "play_stage", new AnalyticsParameter("version", stageVersion) , new AnalyticsParameter( "stage" , stageName ) );
    }
    public static void ClearStage( int stage , int level , int moveCount , double timeSec )
    {
        var stageName = string.Format( "{0:D2}-{1:D3}" , stage , level );
        // The cast drops the fraction instead of rounding, so a clear after 12.9 seconds is logged
        // with time 12.
        Belravio.AnalyticsManager.Instance.LogEvent( "clear_stage", new AnalyticsParameter("version", stageVersion) , new AnalyticsParameter( "stage" , stageName ) , new AnalyticsParameter( "move" , moveCount) ,new AnalyticsParameter( "time" , (int)timeSec ) );
    }
    public static void UseHint( int stage , int level )
    {
        var stageName = string.Format( "{0:D2}-{1:D3}" , stage , level );
        Belravio.AnalyticsManager.Instance.LogEvent( "use_hint", new AnalyticsParameter( "stage" , stageName ) );
    }
    public static void ExitStage( int stage , int level , double timeSec)
    {
        var stageName = string.Format( "{0:D2}-{1:D3}" , stage , level );
        Belravio.AnalyticsManager.Instance.LogEvent( "exit_stage", new AnalyticsParameter("version", stageVersion) , new AnalyticsParameter( "stage" , stageName ) , new AnalyticsParameter( "time" , (int)timeSec ) );
    }

}
