/*
 * The project's own copy of NGUI's alpha tween, used on the loading text.
 */
using UnityEngine;

public class TweenAlphaCopy : TweenAlpha {
}
