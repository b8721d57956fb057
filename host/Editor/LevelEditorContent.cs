// The in-game level editor as the Unity scenes hold it: the editor object under the BubbleShooter (switched on by
// the preference BubbleShooter_Editor), its marker prefabs, and in the gameplay scene the editor's panel: buttons
// wired to the editor's public methods (edit/play, modes, cell types, bubble to paint, save), the level name, the
// cue shown while editing, the walls pop-up (PopUpManagerEditor) and one row per win/lose condition.
using System;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using P = PopUpsContent;

public static class LevelEditorContent
{
	public const string Preference = "BubbleShooter_Editor";


	/// <summary>Sets the editor preference in the data folder (1 on, 0 off); BubbleShooter reads it at the start.</summary>
	public static void SetPreference(int value)
	{
		PlayerPrefs.SetInt(Preference, value);
		PlayerPrefs.Save();
	}

	/// <summary>The editor object (inactive until BubbleShooter.Initialize finds the preference) and the prefabs it reads.</summary>
	public static void Create(BubbleShooter main)
	{
		BubbleShooterData data = main.bShooterData;
		data.editorBlockedPrefab = Marker("EditorBlocked");
		data.editorSpecialPivotPrefab = Marker("EditorSpecialPivot");
		foreach (BubbleData bd in data.data) bd.bubbleMenuToggleElement = Toggle(bd);
		GameObject go = Content.Child(main.transform, "LevelEditor");
		go.SetActive(false);
		BShooterLevelEditor editor = go.AddComponent<BShooterLevelEditor>();
		P.Set(editor, "hexGridSelectionCross", Content.Child<SpriteRenderer>(go.transform, "GridCross").transform);
		P.Set(editor, "wallSelectionCross", Content.Child<SpriteRenderer>(go.transform, "WallCross").transform);
		P.Set(editor, "editingLimits", P.Ui("EditingLimits", go.transform));
		main.bShooterLevelEditorGameObject = go;
	}

	static SpriteRenderer Marker(string name)
	{
		return Engine.Prefab(name).AddComponent<SpriteRenderer>();
	}

	// The bubble picker's entry of a condition: a button that toggles the bubble in the condition's ids.
	static BubbleElementToggle Toggle(BubbleData bd)
	{
		GameObject go = Engine.Prefab("Toggle_" + bd.descriptiveName);
		go.AddComponent<RectTransform>();
		go.AddComponent<Image>();
		BubbleElementToggle t = go.AddComponent<BubbleElementToggle>();
		go.AddComponent<Button>().onClick.AddPersistentListener(t, "OnClick");
		P.Text("Text", go.transform, bd.descriptiveName);
		t.selectedMark = P.Ui("Selected", go.transform).gameObject;
		t.selectedMark.SetActive(false);
		return t;
	}

	/// <summary>The editor's panel in the gameplay scene, when the editor is on.</summary>
	public static void Panel(Transform scene)
	{
		BubbleShooter main = BubbleShooter.Instance;
		if (main.bShooterLevelEditorGameObject == null || !main.bShooterLevelEditorGameObject.activeSelf) return;
		BShooterLevelEditor editor = main.bShooterLevelEditorGameObject.GetComponent<BShooterLevelEditor>();
		Transform canvas = P.Canvas("LevelEditorPanel", scene);
		P.Button("Edit", canvas, "Edit", editor, "SetEditing", true);
		P.Button("Play", canvas, "Play", editor, "SetEditing", false);
		foreach (BShooterLevelEditorMode m in Enum.GetValues(typeof(BShooterLevelEditorMode)))
			P.Button(m.ToString(), canvas, m.ToString(), editor, "SetMode", m);
		foreach (BShooterLevelEditorHoldersMode m in Enum.GetValues(typeof(BShooterLevelEditorHoldersMode)))
			P.Button(m.ToString(), canvas, m.ToString(), editor, "SetHolderMode", m);
		foreach (BubbleData bd in main.bShooterData.data)
			if (bd.canBeInMap) P.Button("Bubble_" + bd.descriptiveName, canvas, bd.id + ":" + bd.descriptiveName, editor, "SetSelectedBubbleId", bd.id);
		P.Button("Save", canvas, "Save", main.level, "Save");

		Transform name = P.Ui("LevelName", canvas);
		InputField field = name.gameObject.AddComponent<InputField>();
		LevelName levelName = name.gameObject.AddComponent<LevelName>();
		levelName.inputField = field;
		field.onValueChanged.AddPersistentListener(levelName, "OnTextChanged");

		GameObject cue = P.Text("EditingCue", canvas, "editing").gameObject;
		FogEditorEnable fog = Content.Child<FogEditorEnable>(canvas, "EditorFog");
		fog.gameObject.SetActive(false);
		P.Set(fog, "visualCue", cue);
		fog.gameObject.SetActive(true);

		Transform popUps = P.Ui("EditorPopUps", canvas);
		PopUpManagerEditor manager = popUps.gameObject.AddComponent<PopUpManagerEditor>();
		manager.popUpsAssetObjects = P.AssetObjects(PopUpManagerEditor.POPUP_WALLS);
		P.Layers(manager, popUps);
		P.Button("EditWalls", canvas, "Walls", manager, "ShowPopUpGroup", PopUpManagerEditor.POPUP_WALLS);
		if (Resources.Load<PopUpGroupAsset>(P.Path + PopUpManagerEditor.POPUP_WALLS) == null) P.Group(PopUpManagerEditor.POPUP_WALLS, Walls());

		ScrollRect scroll = P.Ui("Conditions", canvas).gameObject.AddComponent<ScrollRect>();
		scroll.content = (RectTransform)P.Ui("Content", scroll.transform);
		ConditionsEditorView conditions = scroll.gameObject.AddComponent<ConditionsEditorView>();
		P.Set(conditions, "conditionViewPrefab", ConditionRow());
		P.Set(conditions, "content", scroll.content);
	}

	// The walls pop-up: the list of the grid's walls (a row selects its wall), the wall's type, position, size and
	// angle, add and delete.
	static PopUpEditionModeWalls Walls()
	{
		PopUpEditionModeWalls layer = P.Layer<PopUpEditionModeWalls>(PopUpManagerEditor.POPUP_WALLS, "Walls");
		ScrollRect scroll = P.Ui("List", layer.transform).gameObject.AddComponent<ScrollRect>();
		scroll.content = (RectTransform)P.Ui("Content", scroll.transform);
		P.Set(layer, "scroll", scroll);
		P.Set(layer, "selected", P.Ui("Selected", layer.transform).gameObject.AddComponent<Image>());
		GameObject row = Engine.Prefab("Wall");
		row.AddComponent<RectTransform>();
		row.AddComponent<Image>();
		WallElement element = row.AddComponent<WallElement>();
		row.AddComponent<Button>().onClick.AddPersistentListener(element, "OnClick");
		P.Set(layer, "wallElementPrefab", element);
		foreach (string f in new[] { "coordX", "coordY", "sizeX", "sizeY", "angle" })
		{
			InputField field = P.Ui(f, layer.transform).gameObject.AddComponent<InputField>();
			field.onEndEdit.AddPersistentListener(layer, f == "angle" ? "AngleChangeEnded" : char.ToUpper(f[0]) + f.Substring(1) + "ChangedEnded");
			P.Set(layer, f, field);
		}
		Button type = P.Button("Type", layer.transform, "BOUNCER", layer, "ClickBtnType");
		P.Set(layer, "btnChangeType", type);
		P.Set(layer, "btnChangeTypeText", type.GetComponentInChildren<Text>());
		P.Button("Add", layer.transform, "Add", layer, "ClickAddWall");
		P.Button("Delete", layer.transform, "Delete", layer, "ClickDeleteWall");
		P.Button("Close", layer.transform, "Close", layer, "BtnClose");
		return layer;
	}

	// A condition: its type (win/lose), name, its rules (rows of InclusiveConditionEditorView), add a rule, delete
	// (pressed twice), up and down.
	static ExclusiveConditionEditorView ConditionRow()
	{
		GameObject go = Engine.Prefab("Condition");
		go.AddComponent<RectTransform>();
		go.AddComponent<LayoutElement>();
		ExclusiveConditionEditorView row = go.AddComponent<ExclusiveConditionEditorView>();
		Button type = P.Button("Type", go.transform, "", row, "OnButtonCondTypePressed");
		P.Set(row, "condTypeText", type.GetComponentInChildren<Text>());
		P.Set(row, "deleteButton", P.Button("Delete", go.transform, "Delete", row, "OnButtonDeleteCondPressed"));
		InputField name = P.Ui("Name", go.transform).gameObject.AddComponent<InputField>();
		name.onEndEdit.AddPersistentListener(row, "OnEndNameEdit");
		P.Set(row, "NameInput", name);
		P.Button("Add", go.transform, "Add rule", row, "OnButtonAddCondPressed");
		P.Button("Up", go.transform, "Up", row, "OnButtonUpPressed");
		P.Button("Down", go.transform, "Down", row, "OnButtonDownPressed");
		ScrollRect rules = P.Ui("Rules", go.transform).gameObject.AddComponent<ScrollRect>();
		rules.content = (RectTransform)P.Ui("Content", rules.transform);
		P.Set(row, "inclusiveConditionsScroll", rules);
		P.Set(row, "inclusiveCondViewPrefab", RuleRow());
		return row;
	}

	// A rule of a condition: mode, operator, number, the bubbles it counts (for the bubble modes), delete (pressed
	// twice), up and down.
	static GameObject RuleRow()
	{
		GameObject go = Engine.Prefab("Rule");
		go.AddComponent<RectTransform>();
		InclusiveConditionEditorView rule = go.AddComponent<InclusiveConditionEditorView>();
		ScrollRect bubbles = P.Ui("Bubbles", go.transform).gameObject.AddComponent<ScrollRect>();
		bubbles.content = (RectTransform)P.Ui("Content", bubbles.transform);
		P.Set(rule, "scroll", bubbles);
		P.Set(rule, "cModeButtonText", P.Button("Mode", go.transform, "", rule, "OnButtonCModePressed").GetComponentInChildren<Text>());
		P.Set(rule, "cOpButtonText", P.Button("Operator", go.transform, "", rule, "OnButtonCOpPressed").GetComponentInChildren<Text>());
		InputField number = P.Ui("Number", go.transform).gameObject.AddComponent<InputField>();
		number.onEndEdit.AddPersistentListener(rule, "OnNumberChanged");
		P.Set(rule, "numberInput", number);
		P.Set(rule, "deleteButton", P.Button("Delete", go.transform, "Delete", rule, "OnButtondeletePressed"));
		P.Button("Up", go.transform, "Up", rule, "OnButtonUpPressed");
		P.Button("Down", go.transform, "Down", rule, "OnButtonDownPressed");
		return go;
	}
}
