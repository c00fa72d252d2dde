/*
 * Plain data holder pairing a knife sprite with its name.
 */
using UnityEngine;

public class KnifeSprite
{
    public Sprite knifeSpriteJson;
    public string knifeSpriteName;
}
