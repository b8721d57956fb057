/*
 * Drives a slider and a percent label from Value, which is clamped to 0..1. For example, 0.456
 * shows as 46%. Awake takes the Slider on the same object and draws the initial zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading progress bar, controller the animation.
/// </summary>
public class LoadingBar : MonoBehaviour
{
    private float val;
    public Slider myBar;
    public Text myText;
    void Awake()
    {
        myBar = GetComponent<Slider>();
        OnValueChanged();
    }

    public float Value
	{
	    get { return val; }
	    set
	    {
	        val = Mathf.Clamp(value, 0f, 1f);
	        OnValueChanged();
	    }
	}

	void OnValueChanged()
	{
	        
		myBar.value = val;
		myText.text = string.Format("{0}%",Mathf.Round(val*100).ToString());
	}
}
