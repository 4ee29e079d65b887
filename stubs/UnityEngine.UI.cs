// Stands in for Unity: UnityEngine.UI's Image, for HealthBar, and Cinemachine, named and unused.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}

namespace Cinemachine { }
