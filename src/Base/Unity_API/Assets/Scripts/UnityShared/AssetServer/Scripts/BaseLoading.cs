/*
 * Downloads a server's asset bundles at startup and shows their progress, moving through a small
 * state machine one step per frame from Update. It first fetches a plain-text version. It combines
 * that version with the platform chosen in Start to build a base path. It then loads the
 * platform's AssetBundleManifest from that path, and finally requests every bundle the manifest
 * lists, plus their dependencies, all at once. Failed requests are re-sent and counted in one
 * shared failure counter, and at ten failures Update stops doing anything. Once every bundle has
 * arrived they are handed to BundleDatabase and IsComplete turns true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UnityShared.AssetServer
{
    public class BaseLoading : MonoBehaviour
    {
        /// <summary>
        /// Cache version passed with every bundle request, so Unity can reuse a bundle already
        /// cached under the same URL and version instead of downloading it again.
        /// </summary>
        public int m_version;
        /// <summary>
        /// Base address that other paths are appended to by plain string concatenation, so it needs
        /// its trailing separator; the version text, for instance, is fetched from m_server +
        /// "version".
        /// </summary>
        public string m_server;
        /// <summary>
        /// Its x scale is used as the fill fraction, set to 0 in Start and then to the averaged
        /// bundle download progress.
        /// </summary>
        public Image m_loadingBar;
        public Text m_loadingTextInfo;

        string m_currentVersion;
        string m_currentPlatform;
        /// <summary>
        /// Counts failed requests across all steps and is never reset; once it reaches 10, Update
        /// returns at once and no further step runs.
        /// </summary>
        int m_failCount;

        /// <summary>
        /// Steps run in declaration order, and Update moves to the next one only after the current
        /// step's downloads have finished.
        /// </summary>
        enum initStep
        {
            downloadVersion,
            downloadManifest,
            downloadPackages,
            complete
        }
        initStep m_initStep;
        /// <summary>
        /// Non-null only while the bundle step is in flight; being non-null is also what drives the
        /// progress display.
        /// </summary>
        List<UnityWebRequest> m_packagesToDownload;
        /// <summary>
        /// Single request shared by the version and manifest steps; null means nothing has been
        /// sent yet for the current step.
        /// </summary>
        UnityWebRequest m_currentDownload;
        AssetBundleManifest m_manifest;
        /// <summary>
        /// Versioned, platform-specific folder built from the version text; the manifest and every
        /// bundle are fetched from under it.
        /// </summary>
        string m_path;

        public bool IsComplete()
        {
            return m_initStep == initStep.complete;
        }

        protected virtual void Start()
        {
            // Begins with an empty bar and 0% because no request exists yet to report progress.
            m_loadingBar.transform.localScale = new Vector2(0, 1);
            m_loadingTextInfo.text = "0%";

            if(Application.platform == RuntimePlatform.Android)
            {
                m_currentPlatform = "Android";
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_currentPlatform = "iOS";
            }
            else // Default to iOS bundles
            {
                m_currentPlatform = "iOS";
            }

            m_initStep = initStep.downloadVersion;
        }

        protected void AddPackageToDownload(string packageName)
        {
        }

        protected virtual void Update()
        {
            if (m_failCount >= 10)
            {
                return;
            }

            // Shows the average progress of all bundle requests. For three requests at 0.5, 1.0
            // and 0.25, the sum is 1.75 and the average about 0.583, so value is 58, the bar scale
            // 0.58 and the text "58%".
            if (m_packagesToDownload != null && m_packagesToDownload.Count > 0)
            {
                float totalDownloadPercentage = 0.0f;
                foreach (UnityWebRequest wwwReq in m_packagesToDownload)
                {
                    totalDownloadPercentage += wwwReq.downloadProgress;
                }
                totalDownloadPercentage /= (float)m_packagesToDownload.Count;

                int value = (int)(totalDownloadPercentage * 100);

                m_loadingBar.transform.localScale = new Vector2(value / 100.0f, 1);
                m_loadingTextInfo.text = value.ToString() + "%";
            }

            switch (m_initStep)
            {
                case initStep.downloadVersion:
                    // Sends the request when none exists yet or the last one reported an error; an
                    // errored request is disposed and counted before it is replaced.
                    if (m_currentDownload == null || (m_currentDownload != null && m_currentDownload.isError))
                    {
                        if (m_currentDownload != null && m_currentDownload.isError)
                        {
                            m_currentDownload.Dispose();
                            m_failCount++;
                        }
                        m_currentDownload = UnityWebRequest.Get(m_server + "version");
                        m_currentDownload.Send();
                    }
                    else if (m_currentDownload.isDone)
                    {
                        // The response body is the version text; with version "3" on Android the
                        // path becomes m_server + "version_3/Android/".
                        m_currentVersion = m_currentDownload.downloadHandler.text;
                        m_path = m_server + "version_" + m_currentVersion + "/" + m_currentPlatform + "/";
                        m_currentDownload.Dispose();
                        m_currentDownload = null;
                        m_initStep = initStep.downloadManifest;
                    }
                    break;
                case initStep.downloadManifest:
                    // Here an HTTP status of 400 or more is also treated as a failure, which
                    // disposes the request, counts it and sends a new one.
                    if (m_currentDownload == null || (m_currentDownload != null && (m_currentDownload.isError || m_currentDownload.responseCode >= 400)))
                    {
                        if (m_currentDownload != null && (m_currentDownload.isError || m_currentDownload.responseCode >= 400))
                        {
                            m_currentDownload.Dispose();
                            m_failCount++;
                        }
                        // The manifest bundle carries the platform folder's own name, e.g. m_path
                        // + "iOS".
                        m_currentDownload = UnityWebRequest.GetAssetBundle(m_path + m_currentPlatform);
                        m_currentDownload.Send();
                    }
                    else if (m_currentDownload.isDone)
                    {
                        // Loads the AssetBundleManifest asset from the downloaded bundle; it lists
                        // the bundle names and dependencies the next step fetches.
                        m_manifest = (m_currentDownload.downloadHandler as DownloadHandlerAssetBundle).assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                        m_currentDownload.Dispose();
                        m_currentDownload = null;
                        m_initStep = initStep.downloadPackages;
                    }
                    break;
                case initStep.downloadPackages:
                    // First frame of this step: builds the name list and sends every request at
                    // once; later frames only poll them.
                    if (m_packagesToDownload == null)
                    {
                        List<string> packages = new List<string>();
                        packages.AddRange(m_manifest.GetAllAssetBundles());
                        foreach (string bundle in m_manifest.GetAllAssetBundles())
                        {
                            packages.AddRange(m_manifest.GetAllDependencies(bundle));
                        }
                        // A bundle can appear both in the full list and as a dependency of
                        // another, so repeats are removed to avoid requesting it twice.
                        RemoveDuplicates(packages);

                        m_packagesToDownload = new List<UnityWebRequest>();
                        foreach (string bundle in packages)
                        {
                            // The final 0 is the CRC argument, which Unity treats as no CRC check.
                            UnityWebRequest newRequest = UnityWebRequest.GetAssetBundle(m_path + bundle, (uint)m_version, 0);
                            m_packagesToDownload.Add(newRequest);
                            newRequest.Send();
                        }
                    }
                    else
                    {
                        bool allDone = true;
                        for (int i = 0; i < m_packagesToDownload.Count; i++)
                        {
                            UnityWebRequest packageRequest = m_packagesToDownload[i];
                            // A failed request is disposed and replaced in place by a fresh
                            // request for the same URL, so the list keeps its order and count.
                            if (packageRequest.isError)
                            {
                                packageRequest.Dispose();
                                m_failCount++;
                                packageRequest = m_packagesToDownload[i] = UnityWebRequest.GetAssetBundle(packageRequest.url, (uint)m_version, 0);
                                packageRequest.Send();
                            }
                            if (!packageRequest.isDone)
                            {
                                allDone = false;
                            }

                        }
                        // The bundles are handed over only once every request is done; nulling the
                        // list afterwards also stops the progress display.
                        if (allDone)
                        {
                            m_initStep = initStep.complete;
                            foreach (UnityWebRequest packageRequest in m_packagesToDownload)
                            {
                                BundleDatabase.Get().AddBundleToDatabase((packageRequest.downloadHandler as DownloadHandlerAssetBundle).assetBundle);
                                packageRequest.Dispose();
                            }
                            m_packagesToDownload.Clear();
                            m_packagesToDownload = null;
                        }
                    }
                    break;
                case initStep.complete:
                    break;
            }
        }

        /// <summary>
        /// Removes later repeats in place and keeps each first occurrence in its original order,
        /// e.g. [a, b, a, c, b] becomes [a, b, c]; after a removal j is not advanced, because the
        /// next item has shifted into slot j.
        /// </summary>
        private void RemoveDuplicates(List<string> strings)
        {
            for (int i = 0; i < strings.Count; i++)
            {
                string string1 = strings[i];
                for (int j = i + 1; j < strings.Count;)
                {
                    string string2 = strings[j];
                    if (string1.Equals(string2))
                    {
                        strings.RemoveAt(j);
                        continue;
                    }
                    j++;
                }
            }
        }

    }
}
