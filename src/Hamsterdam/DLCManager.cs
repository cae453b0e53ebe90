using System;

/// <summary>
/// Owned downloadable content. Ownership of a DLC is kept in the save store under the name of its
/// eDLCType member (for example "KICKSTARTER_SET"), 1 when owned; the progress reset clears the
/// same key.
/// </summary>
public class DLCManager
{
	private static DLCManager ms_Instance;

	public static DLCManager Get()
	{
		if (ms_Instance == null)
		{
			ms_Instance = new DLCManager();
		}
		return ms_Instance;
	}

	private static string SaveKey(eDLCType type)
	{
		return Enum.GetName(typeof(eDLCType), type);
	}

	public bool HasDLC(eDLCType type)
	{
		if (type == eDLCType.NONE)
		{
			return false;
		}
		return HamsterSave.GetInt(SaveKey(type)) != 0;
	}

	/// <summary>
	/// Unlocks the DLC on the device (the mobile build has no store check) and saves it.
	/// </summary>
	public void Mobile_UnlockDLC(eDLCType type)
	{
		if (type == eDLCType.NONE)
		{
			return;
		}
		HamsterSave.SetInt(SaveKey(type), 1);
		HamsterSave.Save(false);
	}
}
