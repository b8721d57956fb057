using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A level file as read and written with LitJson: grids, shooters, win and lose conditions
    /// and the corners of the displacement limits.
    /// </summary>
    [Serializable]
    public class BshooterLevelData
    {
        static BshooterLevelData()
        {
            // The level editor's Save writes this with JsonMapper.ToJson, which would follow
            // Vector2/Vector3.normalized without end; the vectors are written as their components.
            JsonMapper.RegisterExporter<Vector2>((v, w) => JsonMapper.ToJson(new { v.x, v.y }, w));
            JsonMapper.RegisterExporter<Vector3>((v, w) => JsonMapper.ToJson(new { v.x, v.y, v.z }, w));
        }

        public List<HexGridData> hexGrids = new List<HexGridData>();
        public List<BSShooterData> shooters = new List<BSShooterData>();
        public List<BSGameConditionBase> gameConditions = new List<BSGameConditionBase>();
        public Vector2 displacementLimitsTopLeft;
        public Vector2 displacementLimitsBottomRight;

        public void debugInfoLevelData()
        {
            Debug.Log("level data: " + hexGrids.Count + " hex grids, " + shooters.Count + " shooters, " + gameConditions.Count + " game conditions");
        }
    }
}
