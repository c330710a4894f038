/*
 * Scrolls a UI element horizontally from a one-finger swipe, keeping its x position between -1100
 * and 0.
 */
using UnityEngine;

public class SliderControl : MonoBehaviour
{
	RectTransform rectTransform_;
	Vector2 slide_dir_;
	Vector2 slide_init_pos_;
	Vector2 slide_end_pos_;
	float slide_value_;

	// Start is called before the first frame update
    void Start()
    {
        rectTransform_ = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
    	if (Input.touchCount > 0)
    	{
    		Touch touch = Input.GetTouch(0);

    		if (touch.phase ==  TouchPhase.Began)
    		{
    			// Direction is measured from where the touch began, not from the last frame, so
    			// holding a swipe keeps scrolling by 20 units per frame.
    			slide_init_pos_ = touch.position;
    		}

    		slide_end_pos_ = touch.position;

    		slide_dir_ = slide_end_pos_ - slide_init_pos_;

    		if (slide_dir_.magnitude > 1f)
    		{
	    		slide_dir_.Normalize();
	    		// Only mostly horizontal swipes count: after normalizing, |x| above .71 means
	    		// within about 45 degrees of horizontal. For example, (0.8, 0.6) adds 16.
	    		if (slide_dir_.x > .71f || slide_dir_.x < -.71f)
	    		{
					slide_value_ += slide_dir_.x * 20f;
	    		}

	    		if (slide_value_ > 0)
	    			slide_value_ = 0;

	    		if (slide_value_ < -1100)
	    			slide_value_ = -1100;
    		}
    		rectTransform_.anchoredPosition = new Vector3(slide_value_, rectTransform_.anchoredPosition.y);
    	}
    }
}
