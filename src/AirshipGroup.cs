using System.Collections.Generic;

// The airship parts that are placed on one another.
public class AirshipGroup
{
    public List<IAirshipPart> parts = new List<IAirshipPart>();

    // Moves every part of this group into the other one.
    public void Join(AirshipGroup other)
    {
        if (other == this)
            return;

        foreach (IAirshipPart part in parts)
        {
            other.parts.Add(part);
            if (part is AirshipPart airshipPart)
                airshipPart.AirshipGroup = other;
        }
        parts.Clear();
    }
}
