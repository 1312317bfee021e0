namespace BRASATEC.Application
{
    // The EventHandler delegate declaration

    public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);
}
