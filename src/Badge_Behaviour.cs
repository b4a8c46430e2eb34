using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Badge of a completed concert: shows its stars, the first _nstars full.
/// </summary>
public class Badge_Behaviour : MonoBehaviour {
    public List<Image> stars;
    public int _concertId;
    public int _nstars;

    void Update () {
        for (int i = 0; i < stars.Count; i++) {
            if (i <= _nstars - 1)
                stars[i].sprite = Resources.Load<UnityEngine.Sprite>("Graphics/UI/star_full");
            else
                stars[i].sprite = Resources.Load<UnityEngine.Sprite>("Graphics/UI/star_empty");
        }
    }
}
