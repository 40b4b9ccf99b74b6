using UnityEngine;

public class MassPackDownloadObb : MonoBehaviour
{
    public string nextSceneName_;

    public MassPackConfig massPackConfig_;

    private string expPath;

    private void Start()
    {
        CheckStartDownload();
    }

    private void CheckStartDownload()
    {
        // Anywhere but an Android build running on Android, the download step is skipped.
        if (Application.platform == RuntimePlatform.Android && massPackConfig_.buildPlatform_ == MassPackConfig.BuildPlatform.ANDROID) {
            if (StartObbDownload()) {
                StartCoroutine(LoadNextSceneAfterObb());
            } else {
                StartNextScene();
            }
        } else {
            StartNextScene();
        }
    }

    // Starts fetching the expansion file when it is missing; returns true if a download was started.
    bool StartObbDownload()
    {
        GooglePlayDownloaderData.BASE64_PUBLIC_KEY = massPackConfig_.AndroidObbKey_;

        if (!GooglePlayDownloader.RunningOnAndroid()) {
            // "Use GooglePlayDownloader only on Android device!";
            return false;
        }

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null) {
            // "External storage is not available!";
            return false;
        } else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            if (mainPath == null) {
                GooglePlayDownloader.FetchOBB();
                return true;
            }
        }

        // Reached when the main file already exists, so the caller goes straight to the next
        // scene.
        return false;
    }

    // Waits briefly, then loads the next scene once the expansion file is present.
    protected System.Collections.IEnumerator LoadNextSceneAfterObb()
    {
        yield return new WaitForSeconds(0.5f);

        // Check if the expansion file is already downloaded!
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        if (mainPath == null) {
            // Still missing after the wait: check again, which may start the fetch again and
            // schedule another check, so this polls every 0.5 s while the file is absent.
            CheckStartDownload();
        } else {
            StartNextScene();
        }
    }

    private void StartNextScene()
    {
        Application.LoadLevel(nextSceneName_);
    }
}
