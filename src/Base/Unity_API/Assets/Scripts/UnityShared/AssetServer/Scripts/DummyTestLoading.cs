/*
 * A loading subclass that only defers to BaseLoading's Start and Update; its done flag is cleared
 * at start and never set.
 */
using UnityEngine;

namespace UnityShared.AssetServer
{
    public class DummyTestLoading : BaseLoading
    {
        bool m_Done;

        protected override void Start()
        {
            base.Start();

            m_Done = false;
        }

        protected override void Update()
        {
            base.Update();
            if (!m_Done)
            {
            }
        }
    }
}
