/*
 * The project's own copy of NGUI's rotation tween, kept beside it on the back-card textures.
 */
using UnityEngine;

public class TweenRotation2 : TweenRotation {
}
