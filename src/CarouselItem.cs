/*
 * Serializable data for one carousel entry: its type, texture, atlas sprite and file name.
 */
using System;
using UnityEngine;

[Serializable]
public class CarouselItem
{
    public CarouselItemType MyType;
    public Texture2D MyTexture;
    public string MySpriteName;
    public UIAtlas MyAtlas;
    public string MyFileName;
}
