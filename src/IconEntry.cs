/*
 * Bundles two Guid identifiers, a caption and an image as public writable fields.
 */
using System;
using System.Drawing;

sealed class IconEntry {
    public Guid Key, Token;
    public string Caption;
    public Image Icon;

    public IconEntry(Guid key, Guid token, string caption, Image icon) {
        Key = key;
        Token = token;
        this.Caption = caption;
        Icon = icon;
    }
}
