/*
 * A UI row for one game condition that shows its type and name and one child view per inclusive
 * condition. Each child adds minHeightOffset to the row's LayoutElement minHeight, and a deleted
 * child takes it back off. Buttons toggle WIN and LOSE, add a BULLETS-mode inclusive condition and
 * reorder the row in the manager's list and among its siblings. Delete needs two presses within
 * deselectButtonDelay seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//USING BUBBLESHOOTER NAMESPACE
using ElmeNex.BubbleShooter;
using System.Collections.Generic;

namespace ElmeNex.BubbleShooter {

public class ExclusiveConditionEditorView : BubbleShooterMonoBehaviour {

	BSGameConditionBase _gameCond;

	[SerializeField]
	Text condTypeText;
	[SerializeField]
	Button deleteButton;
	[SerializeField]
	InputField NameInput;
	[SerializeField]
	ScrollRect inclusiveConditionsScroll;
	[SerializeField]
	GameObject inclusiveCondViewPrefab;

	bool deletePressed;
	[SerializeField]
	int minHeightOffset = 100;
	float deselectButtonDelay = 1.5f;

	protected override void InitialVariablesAssignment()
	{
		base.InitialVariablesAssignment();

		deletePressed = false;
	}

	/// <summary>
	/// Must be called before any button handler, because they all use _gameCond.
	/// </summary>
	public void SetGameCondition(BSGameConditionBase gameCondition){

		_gameCond = gameCondition;

		foreach(GameConditionData data in _gameCond.inclusiveConditions){
			showInclusiveCondition(data);
		}
		condTypeText.text = _gameCond.conditionType.ToString();
		NameInput.text = _gameCond.name;
	}

	private void showInclusiveCondition(GameConditionData gameCondData){

		GameObject icObject = GameObject.Instantiate(inclusiveCondViewPrefab);
		icObject.transform.SetParent(inclusiveConditionsScroll.content);

		icObject.transform.localScale = Vector3.one;
		InclusiveConditionEditorView icView = icObject.GetComponent<InclusiveConditionEditorView>();
		icView.initInclusiveCondition(gameCondData,_gameCond);
		icView.OnInclusiveConditionDeleted += this.InclusiveCondDeleted;

		// For example, three inclusive conditions add 300 to minHeight with the default offset of
		// 100.
		GetComponent<LayoutElement>().minHeight += minHeightOffset;
	}

	public void OnButtonCondTypePressed(){
		// Any type other than WIN, including LOSE, becomes WIN.
		switch (_gameCond.conditionType) {
		case BubbleGameConditionType.LOSE: 
		default:
			_gameCond.conditionType = BubbleGameConditionType.WIN;
			condTypeText.text = BubbleGameConditionType.WIN.ToString() ;
			break;
		case BubbleGameConditionType.WIN:
			_gameCond.conditionType = BubbleGameConditionType.LOSE;
			condTypeText.text = BubbleGameConditionType.LOSE.ToString();
			break;		
		}
	}

	public void OnButtonDeleteCondPressed(){
		Debug.Log("OnButtonDeleteCondPressed");
		// The first press arms deletion and a coroutine disarms it after 1.5 s. A second press
		// within that time removes the condition and destroys the row.
		if(deletePressed){
			
			gameConditionsManager.conditions.Remove(_gameCond);

			Destroy(gameObject);

		}else{
			deletePressed = true;
			StartCoroutine("DeactivateDeletePressed");
		}
	}

	public void OnButtonAddCondPressed(){
		
		inputManager.InputCoolDown();

		GameConditionData gameCondData = new GameConditionData();
		gameCondData.cMode = BubbleGameConditionMode.BULLETS;

		_gameCond.inclusiveConditions.Add(gameCondData);

		this.showInclusiveCondition(gameCondData);
	}

	public void OnEndNameEdit(string newName){

		_gameCond.name = newName;
	}

	public void OnButtonUpPressed(){
		
		// The list entry and the sibling index move together, so the on-screen order matches the
		// manager's list.
		gameConditionsManager.conditions.MoveUp(_gameCond);
		transform.SetSiblingIndex(transform.GetSiblingIndex()-1);
	}

	public void OnButtonDownPressed(){

		gameConditionsManager.conditions.MoveDown(_gameCond);
		transform.SetSiblingIndex(transform.GetSiblingIndex()+1);
	}

	public void InclusiveCondDeleted(){
		GetComponent<LayoutElement>().minHeight -= minHeightOffset;
	}

	protected IEnumerator DeactivateDeletePressed(){
		yield return new WaitForSeconds(deselectButtonDelay);
		deletePressed = false;
	}
}
}
