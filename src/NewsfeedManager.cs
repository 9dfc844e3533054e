using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mailbox: lists the mail fetched at sign-in and after a cup ends, opens a cup result mail
/// and claims the reward of the cup result on show.
/// </summary>
public class NewsfeedManager : MonoBehaviour
{
    private static NewsfeedManager _instance;

    public static NewsfeedManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NewsfeedManager>();
            }
            return _instance;
        }
    }

    public List NewsList;
    public GameObject NewsItemPrefab;

    public bool tryFoundNewsFeeds;
    RewardData currentRewardData;

    public void SetTryFoundNewsFeeds()
    {
        tryFoundNewsFeeds = true;
    }

    /// <summary>
    /// The mail has arrived in GameManager.NewsFeeds: the list is rebuilt from it.
    /// </summary>
    public void SetFoundNewsFeeds()
    {
        NewsList.ClearAndDestroyListItems();
        for (int i = 0; i < GameManager.instance.NewsFeeds.Count; i++)
        {
            MailPreview mail = GameManager.instance.NewsFeeds[i];
            GameObject item = Instantiate(NewsItemPrefab);
            item.name = mail.Id;
            item.GetComponentInChildren<Text>().text = mail.Title + "\n" + mail.SendDate.ToString("d");
            if (mail.MailPreviewType == MailPreviewType.CupResult)
            {
                item.GetComponent<Button>().onClick.AddListener(() => OpenCupResult(mail.Id));
            }
            NewsList.AddItem(item.GetComponent<ListItem>());
        }
    }

    public void SetCurrentRewardData(RewardData data)
    {
        currentRewardData = data;
    }

    void OpenCupResult(string mailId)
    {
        RaceCentralClient.MailBoxApi.GetCupResult(mailId, result =>
        {
            if (result.Success)
            {
                UIDialogManager.instance.CupResultDialog.GetComponent<CupResultUI>().SetCupResultData(result);
                UIDialogManager.instance.ToggleCupResult();
            }
            else
            {
                ErrorManager.ShowUserError(result.Error.Message, "Error");
            }
        });
    }

    /// <summary>
    /// Claim button of the cup result dialog. A claimed reward is not sent again; the server adds
    /// the coins and pushes the updated player.
    /// </summary>
    public void ClaimReward()
    {
        if (currentRewardData != null && !currentRewardData.Claimed)
        {
            RaceCentralClient.MailBoxApi.TryClaimReward(currentRewardData, ClaimCallback);
        }
    }

    void ClaimCallback(Result<RewardData> result)
    {
        if (result.Success)
        {
            currentRewardData = result.Data;
            UIDialogManager.instance.ToggleCupResult();
        }
        else
        {
            ErrorManager.ShowUserError(result.Error.Message, "Error");
        }
    }
}
