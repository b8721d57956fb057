/*
 * Shows and animates the child objects that have Animators when the LimitController's 3D camera
 * comes within range of a target, and plays their exit animation when the camera leaves. Start
 * hides them. Update checks the squared distance against minDist to enter and maxDist to leave.
 * Each switch starts a two-second cooldown, and the other switch is ignored until it ends.
 */
using UnityEngine;
using System.Collections;

public class ActivateCommingSoon : MonoBehaviour {

    private LimitController limitController;

    protected Animator[] animators;

	public Transform distancePivot;
	public Transform distanceObject;
	public float minDist;
	public float maxDist;
	public float currentDist;

	public bool didIn;
	public bool inCooldown;

    public static bool isMax = false;

	// Use this for initialization
	void Start () {
	
        limitController = GameObject.FindObjectOfType<LimitController>();

        // The pivot set in the inspector is replaced here by the camera's transform.
        distancePivot = limitController.camera3D.transform;

		animators = GetComponentsInChildren<Animator>();
		foreach(Animator anim in animators)
		{
			anim.gameObject.SetActive(false);
			anim.enabled = false ;
		}
		didIn = false;
	}
	
	// Update is called once per frame
	void Update () {


		currentDist = (distancePivot.transform.position - distanceObject.position).sqrMagnitude;


		if (currentDist <= minDist && !didIn) 
		{
			OnCommingSoon();
		}
		else if (currentDist >= maxDist && didIn) 
		{
			ExitOnCommingSoon();
		}

	
	}

	void OnCommingSoon()
	{
		if(inCooldown)
		{
			return;
		}

        Debug.Log("Activated Comming Soon");

		foreach(Animator anim in animators)
		{
			anim.gameObject.SetActive(true);
			anim.enabled = true;
			anim.SetTrigger("DoIn");
		}

		didIn = true;
        StartCoroutine(Cooldown());
        // This is a static flag shared by every instance, and this class only ever sets it to
        // true.
        isMax = true;
	}

	void ExitOnCommingSoon()
	{
		if(inCooldown)
		{
			return;
		}

        Debug.Log("deactivated Comming Soon");

		// On exit the objects stay active, so the "DoOut" animation can play on them.
		foreach(Animator anim in animators)
		{
            anim.enabled = true ;
			anim.SetTrigger("DoOut");
		}

		didIn =false;
        StartCoroutine(Cooldown());
	}

	protected IEnumerator Cooldown()
	{
		inCooldown = true;
		yield return new WaitForSeconds(2.0f);
		inCooldown = false;
	}

	void OnDestroy()
	{
        if(limitController !=null)
		    limitController.OnMaxLimitReached-=OnCommingSoon;
	}
}
