// Stand-in for the Windows Phone native plug-in's preview-scene base: a plain behaviour that its
// preview helpers, such as the back button, build on.
using UnityEngine;

public class WPNFeaturePreview : MonoBehaviour
{
}
