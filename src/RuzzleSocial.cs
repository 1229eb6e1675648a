/*
 * A SocialManager subclass whose store-page method does nothing and which requests only
 * publish_actions as its Facebook permission.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using DavinciConnector;
using Fenlera;

public class RuzzleSocial : SocialManager
{
    public override void OpenAppStorePage()
    {
    }

    override protected List<string> GetFacebookPermissions()
    {
        var perms = new List<string>();
        perms.Add("publish_actions");
        return perms;
    }
}
