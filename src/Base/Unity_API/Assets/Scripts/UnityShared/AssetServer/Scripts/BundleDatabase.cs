/*
 * Keeps one lazily created component that holds loaded asset bundles and finds them by name. Get
 * reuses a component already in the scene or creates one on a new named GameObject, then runs Init
 * once, which allocates the list and keeps the object across scene loads. Callers add and query
 * bundles through the returned instance, and DestroyInstance clears the static reference so the
 * next Get finds or builds another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityShared.AssetServer
{
    public class BundleDatabase : MonoBehaviour
    {
        //--------------------------------------//
        //          STATIC VARIABLES            //
        //--------------------------------------//

        private static BundleDatabase s_instance = null;

        // Name of the GameObject that will be used to clean up singletons
        private const string m_singletonGObjectName = "Singleton BundleDatabase";

        //--------------------------------------//
        //           MEMBER VARIABLES           //
        //--------------------------------------//

        bool m_initialised = false;

        /// <summary>
        /// Bundles are kept in the order they were added, and duplicates are kept too, so a name
        /// lookup returns the earliest match.
        /// </summary>
        IList<AssetBundle> m_bundles;

        //--------------------------------------//
        //                METHODS               //
        //--------------------------------------//

        private BundleDatabase()
        {
            s_instance = null;
            m_initialised = false;
        }

        public static BundleDatabase Get()
        {
            if (s_instance == null)
            {
                CreateInstance();
            }
            return s_instance;
        }

        private static void CreateInstance()
        {
            // A component already in the scene becomes the instance before any new object is made.
            s_instance = FindObjectOfType<BundleDatabase>();
            if (s_instance == null)
            {
                GameObject go = new GameObject(m_singletonGObjectName);
                s_instance = go.AddComponent<BundleDatabase>();
            }
            // Init runs only for an instance that is not yet initialised, so a found component
            // keeps its existing list.
            if (s_instance != null && s_instance.m_initialised == false)
            {
                s_instance.Init();
            }
        }

        /// <summary>
        /// Used to destroy the existing instance.
        /// This method is necessary before an additional one can be created.
        /// </summary>
        public static void DestroyInstance()
        {
            BackendServices.GetInstance().Analytics_Shutdown();
            if (s_instance != null)
            {
                var go = s_instance.gameObject;

                Destroy(go.GetComponent<BundleDatabase>());
                // The host object is destroyed only when its name shows this class created it, so
                // the host of a found component stays.
                if (go.name == m_singletonGObjectName)
                {
                    Destroy(go);
                }

                s_instance = null;
            }
        }

        protected void Init()
        {
            m_bundles = new List<AssetBundle>();
            m_initialised = true;
            DontDestroyOnLoad(gameObject);
        }

        public void AddBundleToDatabase(AssetBundle bundle)
        {
            m_bundles.Add(bundle);
        }

        public AssetBundle GetBundleByName(string name)
        {
            foreach(AssetBundle bundle in m_bundles)
            {
                if (name == bundle.name)
                {
                    return bundle;
                }
            }
            return null;
        }
    }
}
