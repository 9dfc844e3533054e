/*
 * Fills the level-up dialog with one row per reward. SetLevelUpData empties RewardContainer, then
 * for each reward creates a LevelRewardItemPrefab instance. It sets the row's preview sprite and
 * value text according to the reward type, then adds the row to the container. Closing the dialog
 * goes through ProgressionHandler.
 */
namespace RaceCentral.UI {
	using RaceCentral.Azure.Models;
	using global::System.Collections.Generic;
	using UnityEngine;

	public class LevelUpScreenUI : MonoBehaviour {

		public GameObject LevelRewardItemPrefab;

		public GameObject ClaimButton;

		public List RewardContainer;

		public Sprite CoinPreview;
		public Sprite LevelStarPreview;
		public Sprite TrackSizePreview;
		public Sprite TicketPreview;

		public void SetLevelUpData(List<LevelReward> rewards) {

			RewardContainer.ClearAndDestroyListItems();

			for (int i = 0; i < rewards.Count; i++) {

				GameObject go = Instantiate(LevelRewardItemPrefab);
				LevelRewardItem rewardItem = go.GetComponent<LevelRewardItem>();

				// Car and TrackTheme rewards, and any other type not listed, keep the prefab's
				// text and sprite as instantiated.
				switch (rewards[i].LevelRewardType) {

					case LevelRewardType.Car:
						break;

					case LevelRewardType.Money:
						rewardItem.ValueField.text = "+" + rewards[i].RewardValue;
						rewardItem.PreviewSprite.sprite = CoinPreview;
						break;
					case LevelRewardType.TrackTheme:
						break;
					case LevelRewardType.TrackBlock:
						rewardItem.PreviewSprite.sprite = TrackBlockSpriteHandler.getSprite(rewards[i].TrackBlockSprite.ToString(), rewards[i].TrackBlockType);
						rewardItem.ValueField.text = "+ 5";
						break;
					case LevelRewardType.TrackSizeUpgrade:
						rewardItem.PreviewSprite.sprite = TrackSizePreview;
						// Shows a square size derived from the current editor level rather than
						// RewardValue. At TrackEditorLevel 3, the text is "7 x 7".
						rewardItem.ValueField.text = (10 - PlayerProgression.TrackEditorLevel) + " x " + (10 - PlayerProgression.TrackEditorLevel);
						break;
					case LevelRewardType.Tickets:
						rewardItem.PreviewSprite.sprite = TicketPreview;
						rewardItem.ValueField.text = "+" + rewards[i].RewardValue.ToString();
						break;
					default:
						break;
				}

				RewardContainer.AddItem(rewardItem);
			}
		}

		private void ClearUIElements() {

		}

		/// <summary>
		/// Closing is handled by ProgressionHandler.instance, not by this component.
		/// </summary>
		public void CloseDialog() {

			ProgressionHandler.instance.CloseDialog();
		}
	}
}
