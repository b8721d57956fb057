/*
 * Fills one leaderboard row with a name, score, ranking position and a profile picture built from
 * a texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserScoreForLevel : MonoBehaviour
{

    [SerializeField]
    Text textName;
    [SerializeField]
    Text textScore;
    [SerializeField]
    Text textRankingPosition;
    [SerializeField]
    Image profileImage;


    public void ConfigureUserScore(string name, int score, int rankingPos, Texture2D profileImage)
    {
        textName.text = name;
        textScore.text = score.ToString();
        textRankingPosition.text = rankingPos.ToString();

        changeProfileImage(profileImage);
    }


    /// <summary>
    /// Wraps the whole texture in a sprite with a centred pivot at 45.4 pixels per unit; a null
    /// texture throws when its size is read.
    /// </summary>
    protected void changeProfileImage(Texture2D t)
    {
        Sprite sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 45.4f);
        this.profileImage.sprite = sprite;
    }   

}
