using System;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The map scripts that no scene of the game holds (the world map is the cylinder): each placed in a scene of its own,
// as the editor would place it, after the boot scene's managers are up.
public class MapAlternativesTests
{
	static void Place(Action build)
	{
		Player.NewGame();
		Engine.RegisterScene("map alternative", build);
		Engine.LoadScene("map alternative");
		Commands.Settle();
	}

	static Camera MainCamera(Vector3 position, float angle)
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
		go.transform.position = position;
		return go.AddComponent<Camera>();
	}

	// MapaScroll: a flat map that follows the finger up and down, coasts, and stays between its two ends.
	[Fact]
	public void ScrollMapFollowsTheFingerBetweenItsEnds()
	{
		Transform node = null;
		Place(() =>
		{
			Camera cam = MainCamera(new Vector3(0f, 0f, -10f), 0f);
			cam.orthographic = true;
			cam.orthographicSize = 6.4f;
			node = new GameObject("Map").transform;
			Content.Child(node, "Down");
			Content.Child(node, "Up").transform.localPosition = new Vector3(0f, 20f, 0f);
			Engine.Build(() =>
			{
				var scroll = new GameObject("MapaScroll").AddComponent<MapaScroll>();
				scroll.Node = node;
				scroll.DownDummy = node.Find("Down");
				scroll.UpDummy = node.Find("Up");
				scroll.InertiaCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			});
		});

		Commands.Run("drag 360 700 360 600");
		Assert.InRange(node.localPosition.y, -7.21f, -1f);
		for (int i = 0; i < 3; i++) Commands.Run("drag 360 900 360 100");
		Assert.Equal(-7.2f, node.localPosition.y, 2);
		Commands.Run("drag 360 100 360 1200");
		Assert.Equal(0f, node.localPosition.y, 2);
		Assert.Empty(Engine.Exceptions);
	}

	// PlanetNavigator: turning the planet past its "Max" limit brings in the next planet (PlanetInfo.NextPlanet) and
	// drops the old one once the IN/OUT animations end.
	[Fact]
	public void PlanetNavigatorGoesToTheNextPlanetPastItsLimit()
	{
		PlanetNavigator navigator = null;
		Place(() =>
		{
			Camera cam = MainCamera(Quaternion.Euler(45f, 0f, 0f) * new Vector3(0f, 0f, -18f), 45f);
			GameObject next = Engine.Prefab("Planet 2");
			next.AddComponent<PlanetInfo>();
			var planet = new GameObject("Planet 1") { layer = Content.CylinderLayer };
			planet.AddComponent<SphereCollider>().radius = 10f;
			planet.AddComponent<TouchRotator>().Camera3d = cam;
			planet.AddComponent<PlanetInfo>().NextPlanet = new PlanetData { Prefab = next };
			GameObject max = Content.Child(Content.Child(planet.transform, "Limits").transform, "Max");
			max.transform.position = new Vector3(0f, 3f, -14.2f);
			max.AddComponent<PlanetLimit>();
			navigator = new GameObject("PlanetNavigator").AddComponent<PlanetNavigator>();
			navigator.CurrentPlanet = planet.GetComponent<PlanetInfo>();
			navigator.MaxLimitName = "Max";
			navigator.NextNode = Content.Child<Animator>(navigator.transform, "Next").transform;
			navigator.PrevNode = Content.Child<Animator>(navigator.transform, "Prev").transform;
		});

		Commands.Run("drag 360 640 360 740");
		Commands.Run("wait 2");
		Assert.Equal("Planet 2", navigator.CurrentPlanet.name);
		Assert.Equal(navigator.transform, navigator.CurrentPlanet.transform.parent);
		Assert.Null(GameObject.Find("Planet 1"));
		Assert.Empty(Engine.Exceptions);
	}

	// LoadLevelButton2D: a flat map's level button sets the level and opens its confirm pop-up.
	[Fact]
	public void LevelButton2DOpensTheLevelsConfirmPopUp()
	{
		Place(() =>
		{
			Transform canvas = PopUpsContent.Canvas("Map", null);
			PopUpsContent.Button("Level 2", canvas, "2", null, null).gameObject.AddComponent<LoadLevelButton2D>().levelName = "Level_02";
		});

		Commands.Run("click Level 2");
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone) (IDLE)", Commands.Look());
		Assert.Equal("Level_02", SingletonGameObject<BubbleShooter>.Instance.levelFileName);
		Assert.Empty(Engine.Exceptions);
	}

	// LoadMapAnim puts its animated character on the map; MapAnimController's camera answers a tap on a character
	// (layer 13) with its "Touch" animation.
	[Fact]
	public void MapAnimationsArePlacedAndAnswerTaps()
	{
		var log = new List<string>();
		Place(() =>
		{
			MainCamera(new Vector3(0f, 0f, -10f), 0f).gameObject.AddComponent<MapAnimController>();
			GameObject character = Engine.Prefab("Character");
			character.layer = 13;
			character.AddComponent<SphereCollider>().radius = 1f;
			character.AddComponent<Animator>();
			new GameObject("CharacterSpot").AddComponent<LoadMapAnim>().animObj = character;
		});
		Application.RegisterLogCallback((text, stack, type) => log.Add(text));

		Assert.NotNull(GameObject.Find("CharacterSpot/Character(Clone)"));
		Commands.Run("tap 360 640");
		Assert.Contains(log, l => l.Contains("RaycastHit"));
		Assert.Empty(Engine.Exceptions);
	}
}
