/*
 * Destroys its GameObject m_TimeOut seconds after Awake, optionally detaching children first.
 */
using UnityEngine;


namespace UnityStandardAssets.Utility
{
    public class TimedObjectDestructor : MonoBehaviour
    {
        [SerializeField] private bool m_DetachChildren;
        [SerializeField] private float m_TimeOut = 1.0f;


        private void Awake()
        {
            Invoke("DestroyNow", m_TimeOut);
        }


        private void DestroyNow()
        {
            if (m_DetachChildren)
            {
                // Detached children are not destroyed with this object.
                transform.DetachChildren();
            }
            DestroyObject(gameObject);
        }
    }
}
