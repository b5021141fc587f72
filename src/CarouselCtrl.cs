/*
 * Pairs a CarouselItem with a WillLoad flag on a scene object.
 */
using UnityEngine;

public class CarouselCtrl : MonoBehaviour
{
    public CarouselItem MyItem;
    public bool WillLoad   ;
}
