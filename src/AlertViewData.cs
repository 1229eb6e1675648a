/*
 * Optional callbacks that an alert attaches to its own lifecycle events.
 */
using System;
using Fenlera;

public class AlertViewData
{
    public Action         OnWillShow;
    public Action<AlertViewNew> OnShown;
    public Action<AlertViewNew> OnWillHide;
    public Action         OnHidden;
}
