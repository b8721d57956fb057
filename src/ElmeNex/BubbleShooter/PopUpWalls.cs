/*
 * Level-editor popup for the walls of the current hex grid. Awake builds one WallElement list
 * entry per wall, and clicking an entry selects that wall. Selecting a wall notifies the level
 * editor and moves the highlight image under the matching entry. Each frame, Update copies the
 * selected wall's position, scale and Z rotation into five input fields. The end-edit handlers
 * parse the typed value, apply it to the wall and refresh its blocked holders. Adding and deleting
 * change both the grid's saved data list and its live walls list, then ask the manager to show the
 * walls popup again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ElmeNex.BubbleShooter
{
    public class PopUpEditionModeWalls : PopUpLayerLevelEditor
    {
        [SerializeField]
        Image selected;
        [SerializeField]
        ScrollRect scroll;
        [SerializeField]
        WallElement wallElementPrefab;
        [SerializeField]
        InputField coordX;
        [SerializeField]
        InputField coordY;
        [SerializeField]
        InputField sizeX;
        [SerializeField]
        InputField sizeY;
        [SerializeField]
        InputField angle;
        [SerializeField]
        BShooterWall currentWall;
        [SerializeField]
        Button btnChangeType;
        [SerializeField]
        Text btnChangeTypeText;
        [SerializeField]
        List<WallElement> wallElements = new List<WallElement>();

        /// <summary>
        /// Shortcut to the grid held by the level editor. It must be available by the time Awake
        /// runs.
        /// </summary>
        protected HexGrid currentHexGrid
        {
            get
            {
                return levelEditor.currentHexGrid;
            }
        }

        /// <summary>
        /// The list is built once, here. Walls added or removed later are not reflected in
        /// wallElements by this class.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            foreach (BShooterWall bw in currentHexGrid.walls)
            {
                WallElement newEle = Instantiate<WallElement>(wallElementPrefab);
                newEle.transform.SetParent(scroll.content);
                newEle.wall = bw;
                wallElements.Add(newEle);
                // The subscription is released when the entry is destroyed, because
                // WallElement.OnDestroy clears its event.
                newEle.OnClickCallback += OnClickWall;
            }
            // The button label is refreshed once a wall is chosen; with no wall it reads "BOUNCER".
            InitializeWallSelection();
            RefreshBtnType();
        }

        /// <summary>
        /// With no wall chosen yet, the first wall in the grid is selected. If the grid has no
        /// walls, currentWall keeps its current value.
        /// </summary>
        protected void InitializeWallSelection()
        {
            if (currentWall == null && currentHexGrid.walls.Count > 0)
            {
                currentWall = currentHexGrid.walls[0];
            }
            ShowWallSelection();
        }

        protected void OnClickWall(BShooterWall wall)
        {
            SelectWall(wall);
        }

        /// <summary>
        /// The order matters: input cooldown, then the editor's selection, then the local field.
        /// The highlight and the button label read currentWall, so they are updated after it.
        /// </summary>
        protected void SelectWall(BShooterWall wall)
        {
            inputManager.InputCoolDown();
            levelEditor.SelectWall(wall);
            currentWall = wall;
            ShowWallSelection();
            RefreshBtnType();
        }

        /// <summary>
        /// This is a linear scan. If no entry matches currentWall, the highlight stays where it
        /// was. If several entries share the wall, it ends under the last one.
        /// </summary>
        protected void ShowWallSelection()
        {
            for (int i = 0; i < wallElements.Count; i++)
            {
                if (wallElements[i].wall == currentWall)
                {
                    currentWall = wallElements[i].wall;
                    selected.transform.SetParent(wallElements[i].transform);
                    selected.transform.localPosition = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Focused fields are skipped so that text being typed is not overwritten every frame.
        /// Values use two decimals, so 1.5 shows as "1.50". Unity reports localEulerAngles in the
        /// 0–360 range, so a rotation of -30 shows as 330.00.
        /// </summary>
        protected virtual void Update()
        {
            if (currentWall != null)
            {
                if (!coordX.isFocused) coordX.text = currentWall.transform.localPosition.x.ToString("F2");
                if (!coordY.isFocused) coordY.text = currentWall.transform.localPosition.y.ToString("F2");
                if (!sizeX.isFocused) sizeX.text = currentWall.transform.localScale.x.ToString("F2");
                if (!sizeY.isFocused) sizeY.text = currentWall.transform.localScale.y.ToString("F2");
                if (!angle.isFocused) angle.text = currentWall.transform.localEulerAngles.z.ToString("F2");
            }
        }

        /// <summary>
        /// Swaps between BOUNCER and STICKY. Any other type is left unchanged, but the label is
        /// still refreshed.
        /// </summary>
        public void ClickBtnType()
        {
            if (currentWall != null)
            {
                if (currentWall.type == BShooterWallType.BOUNCER)
                {
                    currentWall.ChangeType(BShooterWallType.STICKY);
                }
                else if (currentWall.type == BShooterWallType.STICKY)
                {
                    currentWall.ChangeType(BShooterWallType.BOUNCER);
                }
                RefreshBtnType();
            }
        }

        /// <summary>
        /// A null wall shows "BOUNCER". A type other than these two leaves the label text as it
        /// was.
        /// </summary>
        protected void RefreshBtnType()
        {
            if (currentWall == null || currentWall.type == BShooterWallType.BOUNCER)
            {
                btnChangeTypeText.text = "BOUNCER";
            }
            else if (currentWall.type == BShooterWallType.STICKY)
            {
                btnChangeTypeText.text = "STICKY";
            }
        }

        public void ClickAddWall()
        {
            inputManager.InputCoolDown();
            AddWall();
        }

        public void ClickDeleteWall()
        {
            inputManager.InputCoolDown();
            DeleteCurrentWall();
        }

        /// <summary>
        /// float.TryParse uses the current culture, so the accepted decimal separator depends on
        /// the device locale. If parsing fails, the field is restored from the wall's position, and
        /// only X changes while Y is kept.
        /// </summary>
        public void CoordXChangedEnded(string value)
        {
            float v;
            if (float.TryParse(value, out v))
            {
                coordX.text = v.ToString("F2");
                currentWall.SetInitialPos(new Vector2(v, currentWall.transform.localPosition.y));
                currentWall.UpdateBlockedHolders();
            }
            else
            {
                coordX.text = currentWall.transform.localPosition.x.ToString();
            }
        }

        public void CoordYChangedEnded(string value)
        {
            float v;
            if (float.TryParse(value, out v))
            {
                coordY.text = v.ToString("F2");
                currentWall.SetInitialPos(new Vector2(currentWall.transform.localPosition.x, v));
                currentWall.UpdateBlockedHolders();
            }
            else
            {
                coordY.text = currentWall.transform.localPosition.y.ToString();
            }
        }

        /// <summary>
        /// Only the X scale changes and Y is kept. The wall's blocked holders are recomputed after
        /// each change.
        /// </summary>
        public void SizeXChangedEnded(string value)
        {
            float v;
            if (float.TryParse(value, out v))
            {
                sizeX.text = v.ToString("F2");
                currentWall.SetInitialSize(new Vector2(v, currentWall.transform.localScale.y));
                currentWall.UpdateBlockedHolders();
            }
            else
            {
                sizeX.text = currentWall.transform.localScale.x.ToString();
            }
        }

        public void SizeYChangedEnded(string value)
        {
            float v;
            if (float.TryParse(value, out v))
            {
                sizeY.text = v.ToString("F2");
                currentWall.SetInitialSize(new Vector2(currentWall.transform.localScale.x, v));
                currentWall.UpdateBlockedHolders();
            }
            else
            {
                sizeY.text = currentWall.transform.localScale.y.ToString();
            }
        }

        /// <summary>
        /// Angle is the Z rotation in degrees and is passed to the wall as a single float.
        /// </summary>
        public void AngleChangeEnded(string value)
        {
            float v;
            if (float.TryParse(value, out v))
            {
                angle.text = v.ToString("F2");
                currentWall.SetInitialRotation(v);
                currentWall.UpdateBlockedHolders();
            }
            else
            {
                angle.text = currentWall.transform.localEulerAngles.z.ToString();
            }
        }

        /// <summary>
        /// The new wall starts at the origin with zero rotation, unit size and its visual off. It
        /// is created in the grid and its data is added to the saved wall list. No WallElement
        /// entry is created here.
        /// </summary>
        protected void AddWall()
        {
            WallData data = new WallData();
            data.pos = Vector2.zero;
            data.rotation = Vector3.zero;
            data.size = Vector3.one;
            data.visualActive = false;
            currentHexGrid.CreateWall(data);
            currentHexGrid.data.walls.Add(data);
            GoTo(PopUpManagerEditor.POPUP_WALLS);
        }

        protected void DeleteCurrentWall()
        {
            // Removes the wall from saved data and the live list before destroying its object; if
            // no walls remain, currentWall still refers to the destroyed wall and a delete does nothing.
            if (currentWall == null) return;
            // A local copy is kept because SelectWall below replaces currentWall.
            BShooterWall bsw = currentWall;
            // Removes by the wall's data reference, so the saved entry must be the same object the
            // wall holds.
            currentHexGrid.data.walls.Remove(bsw.data);
            currentHexGrid.walls.Remove(bsw);
            GameObject.Destroy(bsw.gameObject);
            if (currentHexGrid.walls.Count > 0)
            {
                SelectWall(currentHexGrid.walls[0]);
            }
            GoTo(PopUpManagerEditor.POPUP_WALLS);
        }
    }


    /// <summary>
    /// List entry that holds one wall and raises OnClickCallback with that wall when OnClick is
    /// called.
    /// </summary>
    public class WallElement : BubbleShooterMonoBehaviour
    {
        public event System.Action<BShooterWall> OnClickCallback;
        public BShooterWall wall;


        public void OnClick()
        {
            if (OnClickCallback != null) OnClickCallback(wall);
        }

        /// <summary>
        /// Clearing the event removes the popup's subscription when the entry goes away.
        /// </summary>
        protected override void OnDestroy()
        {
            OnClickCallback = null;
            base.OnDestroy();
        }
    }
}
