/*
 * A cake shape that shows one child of shapeRenderer and can blink a marker while it waits to be
 * matched. Setting blinking shows or hides the blinker and starts or stops doBlink on a 0.5 s
 * repeat. For interactive shapes, Update shows the current shape child only once solved is set.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.ExceptionHandler;
using EduUtils.Interface;

public class CakeShape : MonoBehaviour {

    public GameObject blinker;
    public ObjectSequence shapeRenderer;
    public bool interactive;
    public bool solved = false;
    Color halfAlhpa = Color.white;

    bool _blinking = false;
    public bool blinking
    {
        get { return _blinking; }
        set
        {
            _blinking = value;
            blinker.SetActive(value);
            if (value)
            {
                InvokeRepeating("doBlink", 0.5f, 0.5f);
            }
            else
            {
                CancelInvoke("doBlink");
            }
        }
    }

    public int currentShape
    {
        get { return (int)shapeRenderer.CurrentChildIndex; }
        set { shapeRenderer.setCurrentChildIndex(value); }
    }

    void Start()
    {
        halfAlhpa.a = 0.5f;
    }
    
    void Update () {

        if (interactive)
        {
            
            shapeRenderer.CurrentChild.SetActive(solved);
        }
	}

    SpriteRenderer blinkerRender;
    void doBlink()
    {
        if (blinking)
        {
            if (blinkerRender == null)
            {
                blinkerRender = blinker.GetComponent<SpriteRenderer>();
            }

            // An alpha of exactly 1 switches to half alpha and anything else back to opaque, so
            // the marker alternates each tick.
            blinkerRender.color = (blinkerRender.color.a == 1.0f) ? halfAlhpa : Color.white;
        }
    }
}
