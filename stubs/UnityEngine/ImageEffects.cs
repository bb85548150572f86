// Stand-in for the Unity engine (Standard Assets image effects on cameras: values kept, nothing drawn).
namespace UnityStandardAssets.ImageEffects
{
	using UnityEngine;

	public class Fisheye : MonoBehaviour { }
	public class ContrastEnhance : MonoBehaviour { public Shader separableBlurShader, contrastCompositeShader; }
	public class VignetteAndChromaticAberration : MonoBehaviour { }
	public class ColorCorrectionCurves : MonoBehaviour { public Shader colorCorrectionCurvesShader, simpleColorCorrectionCurvesShader, colorCorrectionSelectiveShader; }
	public class Vortex : MonoBehaviour { public Vector2 radius = new Vector2(0.4f, 0.4f); public float angle = 50; }
}
