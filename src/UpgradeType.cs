/// <summary>
/// Pet upgrade, parsed by name from the upgrade data and from the saved "type|ticks" text.
/// </summary>
public enum UpgradeType {
	Stomach = 0,
	Hygene,
	Sleeping,
	Feelings,
	Wallet,
	ExtraCoin,
	ExpUp
}
