using UnityEngine;

// A collectable part that shows its info panel and joins the airship of the part it is placed on.
public class AirshipPart : Collectable, IAirshipPart, IInteractInfo
{
    public string titleText = "Airship Part";
    public string interactionTextLeft = "Pick Up";
    public string interactionTextRight = " <i>0<#A37DE7>1</color>2</i>";
    public string interactionTextLeftCollected = "Place\nRotate\nDrop";
    public string interactionTextRightCollected = " <i>0<#A37DE7>1</color>2</i>\n R + <i>012</i>\n Q";
    public int interactionTextLines = 1;
    public int interactionTextLinesCollected = 3;

    public AirshipGroup AirshipGroup { get; set; }

    protected override void Awake()
    {
        base.Awake();
        AirshipGroup = new AirshipGroup();
        AirshipGroup.parts.Add(this);
    }

    // Leaves the old airship and joins the one under it, if it rests on an airship part.
    protected override void OnPlace()
    {
        AirshipGroup.parts.Remove(this);
        AirshipGroup = new AirshipGroup();
        AirshipGroup.parts.Add(this);

        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            if (t.TryGetComponent(out AirshipPart part))
            {
                AirshipGroup.Join(part.AirshipGroup);
                return;
            }
        }
    }

    public string GetTitleText() { return titleText; }

    public string GetTextLeft() { return heldByPlayer ? interactionTextLeftCollected : interactionTextLeft; }

    public string GetTextRight() { return heldByPlayer ? interactionTextRightCollected : interactionTextRight; }

    public int GetTextLines() { return heldByPlayer ? interactionTextLinesCollected : interactionTextLines; }
}
