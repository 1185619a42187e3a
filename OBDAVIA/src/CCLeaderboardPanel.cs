/*
 * On every enable, clears the label, own-score row and friend rows. If the game manager gives a
 * non-empty leaderboard name, it finds or creates that leaderboard; only on success does it start
 * three downloads. Their callbacks fill the world record, the player's own row and up to three
 * friend rows, in whatever order they return. The catch only covers a NotImplementedException
 * thrown before the calls return, not one thrown inside a later callback.
 */
using System;
using UnityEngine;


public class CCLeaderboardPanel : MonoBehaviour
{
	public TMPro.TextMeshPro worldRecordLabel;

	public CCLeaderboardItem friendItem;
	public CCLeaderboardItem myScoreItem;
	public UIGrid friendsGrid;

	void OnEnable ()
	{
        //defaults
        worldRecordLabel.text = string.Empty;
	    myScoreItem.gameObject.SetActive(false);

        //delete all friends
        int childCount = friendsGrid.transform.childCount;
		// Destroy is deferred to the end of the frame, so childCount and index i stay valid
		// through the loop.
		for (int i = 0; i < childCount; i++)
		{
			Destroy(friendsGrid.GetChild(i).gameObject);
		}

		try
		{
			string leaderboardName = CCGameManager.GetInstance().GetLeadboardName();
			
			if(leaderboardName != string.Empty)
			{
				SocialManager.socialFeatures.getLeaderBoard().FindOrCreateLeaderboard(leaderboardName, (foundLeadboard) =>
				{
					if(foundLeadboard)
					{
						SocialManager.socialFeatures.getLeaderBoard().DownloadWorldRecord((score) =>
						{
                            friendItem.gameObject.SetActive(true);
							if(score > 0)
							{
								// Custom format with a literal colon, e.g. 123456 shows as
								// "123:456 s"; zero or negative scores leave the label empty.
								worldRecordLabel.text = String.Format("{0:###:###} s", score);
							}
							else
							{
								worldRecordLabel.text = string.Empty;
							}
						});

						SocialManager.socialFeatures.getLeaderBoard().DownloadMyScore((me) =>
						{
                            if (me == null)
							{
                                myScoreItem.gameObject.SetActive(false);
                            }
                            else
						    {
                                myScoreItem.gameObject.SetActive(true);
                                myScoreItem.SetLeaderboardInfo(me);
                            }
                        });

                        SocialManager.socialFeatures.getLeaderBoard().DownloadTopFriends((friends) =>
						{
                            for (int i = 0; i < friends.Length; i++)
							{
                                // Stops once the grid holds three children, so an empty grid
                                // receives at most three friend rows; null entries are skipped
                                // without using a slot.
                                if (friendsGrid.transform.childCount > 2)
								{
                                    break;
                                }
                                if (friends[i] != null)
								{
                                    var child = NGUITools.AddChild(friendsGrid.gameObject, friendItem.gameObject);
                                    var item = child.GetComponent<CCLeaderboardItem>();
                                    item.SetLeaderboardInfo(friends[i]);
                                }
						    }
						    // Lays out the newly added rows right away.
						    friendsGrid.repositionNow = true;
                            friendsGrid.Reposition();
                        });
					}
				});
			}
		}
		catch (NotImplementedException nie)
		{
			Debug.Log(nie.Message);
		}
	}
}
