/*
 * Holds an option page's id, name, two option groups, position and default and loaded flags. A new
 * page has no groups, position 0 and both flags false.
 */
using System;
using Devart.SytaTor;

internal sealed class OptionPageInfo
{
  public Guid Id;
  public string Name;
  public IOptionGroup PrimaryGroup;
  public IOptionGroup SecondaryGroup;
  public int Position;
  public bool IsDefault;
  public bool IsLoaded = false;

  public OptionPageInfo(Guid id, string name)
  {
    Id = id;
    Name = name;
    this.PrimaryGroup = null;
    SecondaryGroup = null;
    this.Position = 0;
    IsDefault = false;
  }
}
