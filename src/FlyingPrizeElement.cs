/*
 * A bought boost's icon flying from the shop to its slot: it shows the bonus type's picture, and the
 * FlyingChestElement beside it does the flying.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zalmero.MedievalVillageDefenders;

public class FlyingPrizeElement : MonoBehaviour
{
    [SerializeField] private Image image;

    public void UpdateSprite(GameBonus.GameBonusTypes type)
    {
        image.sprite = Resources.Load<Sprite>($"bonus_{type}");
    }

    public IEnumerator DoFly(float speed, Vector2 from, Transform to, Vector2 fromScale, Vector2 toScale)
    {
        return GetComponent<FlyingChestElement>().DoFly(from, to, fromScale, toScale);
    }
}
