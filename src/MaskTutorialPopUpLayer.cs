/*
 * A pop-up layer that repositions its listed RectTransforms on Awake, using the first aspect ratio
 * range that holds the current camera aspect ratio. Subclasses override DoTutorialTapAction.
 */
using ElmeNex.BubbleShooter;
using System.Collections.Generic;
using UnityEngine;

public class MaskTutorialPopUpLayer : PopUpLayer
{
	public List<AspectRatioData> aspectRatioData = new List<AspectRatioData>();

	override protected void Awake()
	{
		base.Awake();

		AdjustByAspectRatio();
	}

	protected void AdjustByAspectRatio()
	{
		var curAspectRatio = CameraAspectRatioSetter.aspectRatio;

		foreach(var ard in aspectRatioData)
		{
			if(curAspectRatio >= ard.minAspectRatio 
				&& curAspectRatio <= ard.maxAspectRatio)
			{
				foreach(var pbt in ard.positionByTransform)
				{
					(pbt.transform as RectTransform).anchoredPosition3D = pbt.pos;
				}
				// The bounds are inclusive, so where ranges touch, the earlier entry in the list
				// wins.
				break;
			}
		}
	}
	public virtual void DoTutorialTapAction()
	{}
}
