/*
 * Stretches a slice object upward while keeping its bottom edge fixed.
 */
using UnityEngine;

public class SliceController : MonoBehaviour
{
    private float mfX;
    private float mfY;

    private void Awake()
    {

        
        //Start value for slice

        mfX = transform.position.x - (transform.localScale.x / 2);
        mfY = transform.position.y - (transform.localScale.y / 2);
    }

    /// <summary>
    /// Height becomes endPos plus 0.5 and the centre moves so the bottom stays at mfY: from y 0 and
    /// height 1, mfY is -0.5; endPos 1.5 gives height 2 and centre 0.5.
    /// </summary>
    public void SliceOnCenterPizza(float endPos)
    {
        //Change y scale

        transform.localScale = new Vector2(transform.localScale.x, endPos + 0.5f);


        //Change position
        transform.position = new Vector2(transform.position.x, mfY + (transform.localScale.y / 2));
    }
}
