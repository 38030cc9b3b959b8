using UnityEngine;
using tangent.callerel.ui;
using LitJson;

public class GoogleDriverLoader : DataLoader
{
    bool loaded = false;


    #region Override Methods

    /// <summary>
    /// Nothing sets loaded, so IsDone keeps returning false.
    /// </summary>
    public override bool IsDone()
    {
        return loaded;
    }

    #endregion
}
