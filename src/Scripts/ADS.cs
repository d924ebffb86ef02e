/*
 * Shows the "video" ad placement when the Advertisement service reports one ready, and logs a
 * message when the shown ad fails or is skipped.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADS : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void PlayAds()
    {
        if (Advertisement.IsReady())
        {
            // When no ad is ready the call silently does nothing.
            Advertisement.Show("video", new ShowOptions() { resultCallback = Adresults});
        }
    }

    private void Adresults(ShowResult showResult)
    {
        switch (showResult)
        {
            case ShowResult.Failed:
                print("error");
                break;

                case ShowResult.Finished:
                //VUOTO

                break;

                case ShowResult.Skipped:
                print("add skipped");
                break;

        }
    }

   

   
   

}
