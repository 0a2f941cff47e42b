// Stand-ins for the two asset-store packages the scripts use, written for this project: the 2DxFX
// sprite effects (_2dxFX_Ice, _2dxFX_IcedFX, _2dxFX_Lightning) and Sprite Deformer's animation. They
// are components that only keep their values; nothing is drawn.
using UnityEngine;

public class _2dxFX_Ice : MonoBehaviour { }

public class _2dxFX_IcedFX : MonoBehaviour
{
	public float Iced = 1f;
}

public class _2dxFX_Lightning : MonoBehaviour { }

namespace Medvedya.SpriteDeformerTools
{
	public class SpriteDeformerAnimation : MonoBehaviour { }
}
