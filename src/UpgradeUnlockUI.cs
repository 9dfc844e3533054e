/*
 * Only exposes a public array of star Image references and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUnlockUI : MonoBehaviour {

	public Image[] Stars;

}
