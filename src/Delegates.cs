// The game's own delegate types (missing from the sources, written for this build from their callers).

/// <summary>Called when a dress-up effect has reached the pony (DressUpEffect and its subclasses).</summary>
public delegate void ShopDelegate(int categoryID, int itemID, bool playEffect);

/// <summary>MinistorePageUI's purchase and exit callbacks.</summary>
public delegate void OnPurchase();

/// <summary>Called when a movement or dialog has finished (MoveToGUI, LivesDialog).</summary>
public delegate void EndDelegate();

/// <summary>DoorTrigger's report: entered or left, the door's rotation angle, and the trigger's grip crystal (null on leaving).</summary>
public delegate void TriggerDelegate(bool entered, float rotationAngle, Grip grip);
