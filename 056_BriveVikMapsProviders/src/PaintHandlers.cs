namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Lets the owner of a layer choose brush and pen of an area (<see cref="ILogicalAreaLayer.AreaPaint"/>).
    /// Returns true when the handler has set the paint for the area.
    /// </summary>
    public delegate bool AreaPaintHandler(object sender, AreaPaintEventArgs e);

    /// <summary>
    /// Lets the owner of a layer choose the pen of a border (<see cref="ILogicalBorderLayer.BorderPaint"/>).
    /// Returns true when the handler has set the paint for the border.
    /// </summary>
    public delegate bool BorderPaintHandler(object sender, BorderPaintEventArgs e);

    /// <summary>
    /// Lets the owner of a layer change text and look of an area text (<see cref="ILogicalAreatextLayer.AreaTextPaint"/>).
    /// Returns true when the handler has set the text paint.
    /// </summary>
    public delegate bool AreaTextPaintHandler(object sender, AreaTextPaintEventArgs e);
}
