/*
 * Lists five kinds of governor effect; values number from zero in declaration order.
 */
using UnityEngine;

public enum GovernorEffect
{
    MoreIncome,
    MoreMilitary,
    LowerUpgradePrice,
    LowerMilitaryPrice,
    FasterTransporter
}
