/*
 * Device generation override delegate and iPhone processor kinds, Unknown last at 7.
 */
using UnityEngine;

public delegate iPhoneGeneration iDeviceOverrideSetter();

public enum iProcessor 
{
	A1,
	A2,
	A3,
	A4LowMem,
	A4HighMem,
	A5,
	A5X,
	Unknown
}
