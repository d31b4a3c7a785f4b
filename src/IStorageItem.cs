/// <summary>
/// Marks an item that a UIStorage grid collects from its children (SyringeItemSlot).
/// </summary>
public interface IStorageItem {

}
