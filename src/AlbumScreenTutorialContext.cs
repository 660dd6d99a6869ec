/*
 * Tutorial context whose SpecificLayout hands out the layout string once and then resets it to
 * "Down", so AlbumScreen's "Up" lasts one read.
 */
using UnityEngine;

public class AlbumScreenTutorialContext : TutorialContext
{
    public string layout = "Down";

    public override void Start()
    {
        base.Start();
    }

    public override void DeactivateButtons(FlowStates state)
    {
        base.DeactivateButtons(state);
    }

    public override string SpecificLayout()
    {
        string ret = layout;
        layout = "Down";
        return ret;
    }
}
