/*
 * Serializable data holding three groups of UISprite references, labelled one, two and three
 * stars.
 */
using UnityEngine;

[System.Serializable]
public class QuestCardReward
{
    public UISprite[] star_1;
    public UISprite[] star_2;
    public UISprite[] star_3;
}
