using Spine.Unity;
using UnityEngine;

namespace AlleLio
{
    /// <summary>
    /// The animation in the centre of the board, hidden once the player stakes again.
    /// </summary>
    public class SpineTripleFunController : MonoBehaviour
    {
        public SkeletonGraphic m_CenterAnim;

        public void DisableCenterAnim()
        {
            m_CenterAnim.gameObject.SetActive(false);
        }
    }
}
