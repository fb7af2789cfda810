/// <summary>
/// The undo and redo buttons' message: SpawnScriptBase.checkundoredo turns it off while there is
/// nothing to undo or redo, and a disabled UIButtonMessage sends nothing when tapped.
/// </summary>
public class AutoBtnMessage : UIButtonMessage {
}
