/*
 * Serializable set of references linking one player class to its summon button object, sprites,
 * scale effect and game UI component.
 */
using System;

[Serializable]
public class SummonButton
{
    public PlayerController.ClassType assignedClass;
    public UnityEngine.GameObject buttonGo;
    public UISprite cardSprite;
    public UISprite flashSprite;
    public UISprite selectedSprite;
    public UIButtonScale scaleComponent;
    public UiGameComponentController mainComponent; // For auto assign purpose
}
