/*
 * Holds one friend's identifier, name, score and profile image; ToString prints only the name and
 * score.
 */
using UnityEngine;

public class FriendScoreData {
  public string FBID;
  public string name;
  public int score;
  public Texture2D profileImage;

  public override string ToString ()
  {
    return string.Format ("[FriendScoreData]: " + "name: " + name + " score: " + score);
  }

}
