/*
 * Binds the settings toggles to the saved GameSettings. Start copies the saved values onto the
 * toggles before adding listeners, so that initial copy doesn't fire OnToggle. Either toggle then
 * rewrites both settings, reapplies the frame rate and marks saved data dirty.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
	public Toggle PowerSaveToggle;
	public Toggle ForkReversalToggle;
	public Button ReloadPurchasesBtn;
	public Button QuitBtn;

	private GameSettings gameSettings;

	void Start()
	{
		gameSettings = Dependencies.Get<Persistent>().SavedData.Settings;
		PowerSaveToggle.isOn = gameSettings.PowerSave;
		ForkReversalToggle.isOn = gameSettings.ForkElevationReversal > 0;
		PowerSaveToggle.onValueChanged.AddListener(OnToggle);
		ForkReversalToggle.onValueChanged.AddListener(OnToggle);
		ReloadPurchasesBtn.onClick.AddListener(() => Dependencies.Get<Purchaser>().RestorePurchases());
		QuitBtn.onClick.AddListener(() => Application.Quit());
	}

	private void OnToggle(bool value)
	{
		gameSettings.PowerSave = PowerSaveToggle.isOn;
		Application.targetFrameRate = gameSettings.TargetFrameRate;
		// Stored as 1 or -1; Start treats any value above 0 as on.
		gameSettings.ForkElevationReversal = ForkReversalToggle.isOn ? 1 : -1;
		Dependencies.Get<Persistent>().Dirty = true;
	}
}
