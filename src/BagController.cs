/*
 * Builds the bag screen from saved stock. Start reads each power-up and booster amount from
 * PersistentDataSystem and copies every one with a positive amount into itemslist, power-ups first
 * and then boosters. It then fills one child slot of itemobj per entry with its name, icon and
 * amount. PopUpItemInfo spawns an info popup for an item, using the itemslist index that matches
 * the slot's child position.
 */
using UnityEngine;


using System.Collections.Generic;

using System;

using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.UI;// 使用UI库


public class BagController : MonoBehaviour {

	public List<ItemBooster> booster;//道具
	public List<ItemPowerup> powerup;//道具
	/// <summary>
	/// Start appends to this list without clearing it, so any entries already present come first
	/// and take the first slots.
	/// </summary>
	public List<Items> itemslist;

	public GameObject itemobj;
	public GameObject popupiteminfo;

	void Start () {
		PersistentDataSystem pds = SingletonGameObject< PersistentDataSystem>.Instance;
		for(int j = 0; j < powerup.Count; j++){//赋值amout
			powerup[j].Amount = pds.GetPoweUpAmount(powerup[j].powerupType);
			// Zero stock is skipped. With two power-ups owned and no boosters, itemslist gets two
			// entries and only slots 0 and 1 are switched on.
			if(powerup[j].Amount>0){
				//循环遍历时向列表追加新项
				Items it = new Items();
				it.Name = powerup[j].powerupType.ToString();
				it.Amount =  powerup[j].Amount;
				it.icon = powerup[j].icon;
				it.info = powerup[j].info;
				itemslist.Add(it);
			}

		}

		for(int j = 0; j < booster.Count; j++){//赋值amout
			booster[j].Amount =  pds.GetBoosterAmount(booster[j].boosterType);
			if(booster[j].Amount>0){
				//循环遍历时向列表追加新项
				Items it = new Items();
				it.Name = booster[j].boosterType.ToString();
				it.Amount =  booster[j].Amount;
				it.icon = booster[j].icon;
				it.info = booster[j].info;
				itemslist.Add(it);
			}
		}

		//创建道具
		for(int i=0;i<itemslist.Count;i++){
			// itemobj needs at least as many children as itemslist has entries; slots past the
			// list are left as they were.
			GameObject item =itemobj.transform.GetChild(i).gameObject;
			item.active = true;
			item.name = itemslist[i].Name;
			
			Sprite icon = Sprite.Create(itemslist[i].icon , new Rect(0, 0, itemslist[i].icon.width, itemslist[i].icon.height), new Vector2(0, 0));
			item.GetComponent<Image> ().sprite = icon;
			item.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = itemslist[i].Amount.ToString();


		}



	
	}

	/// <summary>
	/// Pops up item info.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void PopUpItemInfo(int id){
		GameObject popup = GameObject.Instantiate (popupiteminfo);
		popup.transform.parent = this.gameObject.transform;
		popup.GetComponent<RectTransform> ().position = this.gameObject.GetComponent<RectTransform> ().position;
		PopUpItemInfoController script = popup.GetComponent<PopUpItemInfoController> ();
		// id must be a valid itemslist index. The sprite covers the whole texture, with its pivot
		// at the bottom-left corner.
		Sprite icon = Sprite.Create(itemslist[id].icon , new Rect(0, 0, itemslist[id].icon.width, itemslist[id].icon.height), new Vector2(0, 0));
		script.icon.sprite = icon;
		script.text.text = itemslist[id].info;
	}

}
[Serializable] 
public class ItemBooster
{
	public BOOSTER_TYPES boosterType;//道具名称
	public int Amount;//道具个数
	public  Texture2D icon;//道具icon
	public string info;//道具简介
}

[Serializable] 
public class ItemPowerup
{
	public POWERUP_TYPES powerupType;//道具名称
	public int Amount;//道具个数
	public  Texture2D icon;//道具icon
	public string info;//道具简介
}

[Serializable] 
public class Items//存储已经获得的道具
{
	public string Name;//道具名称
	public int Amount;//道具个数
	public  Texture2D icon;//道具icon
	public string info;//道具简介
}
