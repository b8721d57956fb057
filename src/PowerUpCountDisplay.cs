/*
 * Shows a power-up count badge: a plus sign when the count is zero, otherwise the number. Every
 * change goes through SetItemCount, which clamps to 0..100 and refreshes the display. So ReduceOne
 * at zero stays zero, and AddOne at 100 stays 100.
 */
using UnityEngine;
using UnityEngine.UI;
using ElmeNex.BubbleShooter;

// SetItemCount(int n ) .  n < 1 -> show plus sign else item count

public class PowerUpCountDisplay : BubbleShooterMonoBehaviour {

	public GameObject plusSignGameObject;
	public GameObject itemCountGameObject;
	public Text itemCountText;
	public int numberOfItems = 0;

	public void SetItemCount( int n ) {
		n = Mathf.Clamp (n, 0 , 100 );
		numberOfItems = n;
		UpdateImage ();
	}	

	void Start () {
		UpdateImage ();
	}

	private void UpdateImage () {
		if (numberOfItems == 0 ) {
			plusSignGameObject.SetActive ( true );
			itemCountGameObject.SetActive ( false );		
		} else {
			plusSignGameObject.SetActive ( false );
			itemCountGameObject.SetActive ( true );
			itemCountText.text = "" + numberOfItems;
		}
	}

	public void ReduceOne() {
		SetItemCount( numberOfItems - 1 );
	}

	public void AddOne() {
		SetItemCount (numberOfItems + 1 );
	}

}
