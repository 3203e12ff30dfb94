/*
 * Delegate types for owner drawing, status text and item clicks.
 */
using System.Windows.Forms;

delegate bool ItemDrawHandler(ActionListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground);

delegate void ItemTextHandler(int index, ref string text);

delegate bool ItemInvokeHandler(int index);
