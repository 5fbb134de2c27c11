/*
 * Data record that pairs a wheel prize type with its angle and probability key.
 */
using System;

public class SpinLotteryElement {
	public enum ElementType {
		Strawberies10,
		Diamonds,
		Strawberies100,
		Strawberies200,
		Dressup,
		MegaPrize,
		SurpiseChest,
	}


	public float angle;
	public String probabilityNameInPlist;
	public ElementType type;
}
