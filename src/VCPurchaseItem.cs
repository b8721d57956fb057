/*
 * Serializable record of a virtual-currency item ID, its price and quantity bought.
 */
using System;
using UnityEngine;

[Serializable]
public class VCPurchaseItem
{
    public ElmeNex.BubbleShooter.PurchasesSystem.vcPurchaseItemID vcpID;
    public int vcpPrice;
    public int numberOfItemsToPurchase;
}
