// Stand-in per Unity Ads: un annuncio sempre pronto, che finisce appena mostrato
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady() => true;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("annuncio " + placementId);
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
