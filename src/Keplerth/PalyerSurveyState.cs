namespace Keplerth
{
    /// <summary>
    /// OneTileData.HideSurvey of a placement that needs surveying. 0 (cleared by BossDoor and by
    /// removing the placement) shows the survey point again.
    /// </summary>
    public enum PalyerSurveyState
    {
        None = 0,
        PalySurveyDone = 1,
    }
}
