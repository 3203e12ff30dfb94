/*
 * Holds the base data of a command bar item: owner, name, caption, image index, command id, the
 * custom flag, selection and visibility state, and a cached image. GetImage loads the image from
 * the image list on the first call made with a non-negative index. SetImage and Dispose dispose
 * the cached image they replace.
 */
#pragma warning disable 1591

using System;

internal class CommandBarItemBase:IDisposable
{
	protected OutputServiceBase owner = null;
	protected string name = string.Empty;
	protected string captionText = string.Empty;
	/// <summary>
	/// -1 means no image index; GetImage then returns null unless SetImage has supplied an image.
	/// </summary>
	protected int imageIndex = -1;
	protected int commandId = -1;
	protected bool isCustom = false;
	protected bool isSelected = false;
	protected bool isVisible = true;
	protected System.Drawing.Image cachedImage = null;
	public CommandBarItemBase(OutputServiceBase owner, string name, string caption, int imageIndex, int commandId, bool isCustom) : base()
	{
		this.owner = owner;
		this.name = name;
		this.captionText = caption;
		this.imageIndex = imageIndex;
		this.commandId = commandId;
		this.isCustom = isCustom;
	}
	public string GetName()
	{
		return name;
	}
	public virtual string Caption
	{
		get
		{
			return captionText;
		}
	}
	public int GetImageIndex()
	{
		return imageIndex;
	}
	public bool IsCustom()
	{
		return isCustom;
	}
	public int GetCommandId()
	{
		return commandId;
	}
	public bool IsSelected()
	{
		return isSelected;
	}
	public void SetSelected(bool value)
	{
		this.isSelected = value;
	}
	public virtual bool Visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}
	public OutputServiceBase GetOwner()
	{
		return owner;
	}
	public System.Drawing.Image GetImage()
	{
		if (cachedImage == null && imageIndex >= 0)
		{
			cachedImage = Devart.SytaTor.ServiceManager.Images.GetImage(imageIndex);
		}
		return cachedImage;
	}
	/// <summary>
	/// The new image becomes the cached one and will be disposed by the next SetImage or by
	/// Dispose.
	/// </summary>
	public void SetImage(System.Drawing.Image value)
	{
		if (cachedImage != null)
		{
			cachedImage.Dispose();
		}
		cachedImage = value;
	}
	public virtual void Dispose()
	{
		if (cachedImage != null)
		{
			cachedImage.Dispose();
			cachedImage = null;
		}
	}
}
