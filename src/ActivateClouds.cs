/*
 * Fades a cloud material in when the LimitController's 3D camera comes near a target and fades it
 * out when the camera moves away. Start gives every child renderer one shared copy of a material.
 * Update compares the squared camera distance with minDist and maxDist to flip the state, then
 * steps the material's "Factor" float toward 1 or 0. The gap between the two thresholds and a
 * two-second cooldown after each flip keep the state from toggling every frame near one boundary.
 */
using UnityEngine;
using System.Collections;

public class ActivateClouds : MonoBehaviour {

	public float interpolationFactor = 0.5f;

	protected LimitController limitController;

    protected Transform distancePivot;
	public Transform distanceObject;
	public float minDist;
	public float maxDist;
	public float currentDist;

	protected State state = State.DISACTIVATED;

	protected bool didIn;
	protected bool inCooldown;

	protected Renderer[] renders;

	protected enum State
	{
		ACTIVATED,
		DISACTIVATED
	}

	// Use this for initialization
	void Start () {
		limitController = GameObject.FindObjectOfType<LimitController>();

        distancePivot = limitController.camera3D.transform;
		renders = GetComponentsInChildren<Renderer>();
		if(renders.Length > 0)
		{
            // All child renderers share this one copy of the first renderer's material, so one
            // SetFloat per frame fades them all; OnDestroy frees it.
            newMaterial = Object.Instantiate(renders[0].material);
		}
		for (int i = 0; i < renders.Length; i++) 
		{
			renders[i].material = newMaterial;
		}
		didIn = false;
	}
	
	// Update is called once per frame
	void Update () {

		// This is a squared distance, so minDist and maxDist must be squared lengths: a 3-unit
		// radius needs minDist 9.
		currentDist = (distancePivot.transform.position - distanceObject.position).sqrMagnitude;


		if (currentDist <= minDist && !didIn) 
		{
			OnActivateClouds();
		}
		else if (currentDist >= maxDist && didIn) 
		{
			OnDisactivateClouds();
		}


		switch(state)
		{
			case State.ACTIVATED:
			UpdateActivated();
			break;

			case State.DISACTIVATED:
				UpdateDisactivated();
			break;

		}

	}

	Material newMaterial;

	void OnDestroy()
	{
		Object.Destroy(newMaterial);
	}


	void UpdateActivated()
	{
		float t_actFactor = newMaterial.GetFloat("Factor");
		// With interpolationFactor 0.5, a full fade from 0 to 1 takes two seconds.
		t_actFactor += interpolationFactor * Time.deltaTime;
		t_actFactor = Mathf.Clamp(t_actFactor, 0.0f, 1.0f);
		newMaterial.SetFloat("Factor", t_actFactor);
	}

	void UpdateDisactivated()
	{
		float t_actFactor = newMaterial.GetFloat("Factor");
		t_actFactor -= interpolationFactor * Time.deltaTime;
		t_actFactor = Mathf.Clamp(t_actFactor, 0.0f, 1.0f);
		newMaterial.SetFloat("Factor", t_actFactor);
	}

	void OnActivateClouds()
	{
		if(inCooldown)
		{
			return;
		}

		state = State.ACTIVATED;
		didIn = true;
        StartCoroutine(Cooldown());
	}
	
	void OnDisactivateClouds()
	{
		if(inCooldown)
		{
			return;
		}

		state = State.DISACTIVATED;
		didIn =false;
        StartCoroutine(Cooldown());
	}

	protected IEnumerator Cooldown()
	{
		inCooldown = true;
		yield return new WaitForSeconds(2.0f);
		inCooldown = false;
	}


}
