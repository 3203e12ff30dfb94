/*
 * Builds a start-page panel whose header row holds picture-box tab buttons and whose body shows
 * one CommandsTabPage at a time, each page listing command boxes in two columns. Callers add pages
 * with AddTabPage and commands with CommandsTabPage.AddCommand, then call ArrangeContent so both
 * lists are sorted by Position and laid out. Style values set on the tab control are copied into a
 * page when it is added and pushed to existing pages when changed, and each page passes them on to
 * its command boxes. Clicking a tab button sets SelectedTabPage, which swaps the visible page and
 * repaints the header marker drawn in OnPaint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor.StartPage
{
  /// <summary>
  /// Panel that owns the tab buttons and their pages; tabButtons and tabPages are filled in step by
  /// AddTabPage and sorted together by ArrangeContent.
  /// </summary>
  internal sealed class CommandsTabControl:Panel
  {
    #region Fields

    /// <summary>
    /// Gap between the tab buttons and the separator line; OnPaint also uses it as the half-width
    /// of the selection triangle.
    /// </summary>
    public const int IndentTop = 10;
    private const int DefaultCommandsIndentTop=30;
    /// <summary>
    /// Horizontal gap placed before each tab button; it is also added to the header height in
    /// AdjustControls.
    /// </summary>
    private const int TabCaptionIndent=5;

    private const int MinTabCaptionWidth=80;

    private Color commandLabelColor;
    private Color commandLabelSelectedColor;

    private Color? commandDescriptionColor;

    private List<CommandsTabPage> tabPages;
    private List<CommandPictureBox> tabButtons;
    private Color tabCaptionColor;
    private Font tabCaptionFont;
    /// <summary>
    /// Created lazily by TabPageBorderPen and released whenever the border color changes.
    /// </summary>
    private Pen tabPageBorderPen;

    private CommandsTabPage selectedTabPage;

    private Color tabPageBorderColor;
    #endregion 

    #region Constructors

    public CommandsTabControl()
    {
      // Double buffering keeps the header drawing in OnPaint from flickering on repaint.
      DoubleBuffered = true;
      tabPages = new List<CommandsTabPage>(5);
      tabButtons = new List<CommandPictureBox>(5);
      CommandsIndentTop = DefaultCommandsIndentTop;
    }

    #endregion 

    #region Properties

    /// <summary>
    /// Copied into each page only inside AddTabPage, so a later change does not reach pages that
    /// already exist.
    /// </summary>
    public Devart.Shell.ICommand AlternativeCommand { get; set; }

    public int CommandsIndentTop { get; set; }

    public int CommandsIndentLeft { get; set; }

    /// <summary>
    /// Passed to each CommandsTabPage constructor in AddTabPage; a later change does not affect
    /// existing pages.
    /// </summary>
    public int MinCommandHeight { get; set; }

    public Color CommandLabelColor
    {
      get { return commandLabelColor; }
      set
      {
        // Pushes the color to existing pages only when it changes; pages added later pick it up in
        // AddTabPage.
        if (commandLabelColor != value)
        {
          commandLabelColor = value;
          foreach (CommandsTabPage tabPage in tabPages)
          {
            tabPage.LabelColor = value;
          }
        }
      }
    }

    public Color CommandLabelSelectedColor
    {
      get { return commandLabelSelectedColor; }      
      set
      {
        if (commandLabelSelectedColor != value)
        {
          commandLabelSelectedColor = value;
          foreach (CommandsTabPage tabPage in tabPages)
          {
            tabPage.LabelSelectedColor = value;
          }
        }
      }
    }

    public Color? CommandDescriptionColor
    {
      get { return commandDescriptionColor; }
      set 
      {
        if (commandDescriptionColor != value)
        {
          commandDescriptionColor = value;
          foreach (CommandsTabPage tabPage in tabPages)
          {
            // A null value is passed on too, but the page then leaves its command boxes with their
            // previous description color.
            tabPage.DescriptionColor = commandDescriptionColor;
          }
        }
      }
    }

    /// <summary>
    /// Read only in AddTabPage, so it must be set before pages are added and before they receive
    /// commands.
    /// </summary>
    public Color? CommandRecentListBorderColor { get; set; }

    public bool DrawTabPageBorder { get; set; }

    public bool DrawTabHeaderGradient { get; set; }

    /// <summary>
    /// Height of the tab header, recomputed in AdjustControls; ArrangeContent uses it as the Top of
    /// every page.
    /// </summary>
    public int MinHeight { get; set; }
    
    public CommandsTabPage SelectedTabPage 
    {
      get { return selectedTabPage; }
      set
      {
        // Hides the previous page and clears its button highlight before showing the new one, so
        // only one page is visible at a time.
        if (selectedTabPage != null)
        {
          selectedTabPage.Hide();
          selectedTabPage.TabButton.IsSelected = false;
        }
        selectedTabPage = value;
        selectedTabPage.Show();
        selectedTabPage.TabButton.IsSelected = true;
        // Repaint so OnPaint moves the selection marker under the new tab button.
        Invalidate();
      } 
    }

    /// <summary>
    /// Returns the internal list itself rather than a copy.
    /// </summary>
    public IList<CommandsTabPage> TagPages
    { get { return tabPages; } }

    public Color TabCaptionColor 
    {
      get { return tabCaptionColor; }
      set
      {
        tabCaptionColor = value;
        foreach (CommandPictureBox tabButton in tabButtons)
        {
          tabButton.LabelForeColor = tabButton.LabelSelectedForeColor = value;
        }
      }
    }

    public Font TabCaptionFont
    { 
      get { return tabCaptionFont; }
      set
      {
        tabCaptionFont = value;
        foreach (CommandPictureBox tabButton in tabButtons)
        {
          tabButton.LabelFont = value;
        }
      }
    }

    public Color TabPageHeaderColor2 { get; set; }

    public Color TabPageBorderColor
    {
      get { return tabPageBorderColor; }
      set
      {
        tabPageBorderColor = value;
        // Assigning null disposes the old pen; the getter then builds a new one from the new
        // color.
        TabPageBorderPen = null;
      }
    }

    public Color TabPageBorderColor2 { get; set; }

    public int TabPageBorderHeight { get; set; }

    public TabPageSelectionType TabPageSelectionType { get; set; }

    internal Pen TabPageBorderPen
    { 
      get 
      {
        // The getter always returns a pen, creating one from tabPageBorderColor on first use or
        // after a color change.
        if(tabPageBorderPen==null)
        {
          tabPageBorderPen=new Pen(tabPageBorderColor);
        }
        return tabPageBorderPen;
      }
      set 
      {
        if(tabPageBorderPen!=null)
        {
          tabPageBorderPen.Dispose();
        }
        tabPageBorderPen = value;
      }
    }
    #endregion 

    #region Metohds

    public CommandsTabPage AddTabPage(string caption, int position, Image image, Image hotImage)
    {
      // A tab button has no command; its CommandClick event is used only to select its page.
      CommandPictureBox tabButton = new CommandPictureBox(null, caption, position, image, hotImage);
      tabButton.CaptionAlignment = CaptionAlignment.Bottom;
      tabButton.LabelFont = TabCaptionFont;
      tabButton.LabelForeColor = TabCaptionColor;
      tabButton.LabelSelectedForeColor = TabCaptionColor;
      Controls.Add(tabButton);
      tabButtons.Add(tabButton);
      // MinCommandHeight is read once here, so it must be set before the page is added.
      CommandsTabPage tabPage = new CommandsTabPage(position, MinCommandHeight);
      tabPage.AlternativeCommand = AlternativeCommand;

      tabPage.TabButton = tabButton;
      tabPage.LabelColor = CommandLabelColor;
      tabPage.LabelSelectedColor = CommandLabelSelectedColor;
      tabPage.DescriptionColor = CommandDescriptionColor;
      tabPage.RecentListBorderColor = CommandRecentListBorderColor;
      // Pages start hidden; one becomes visible only when it is assigned to SelectedTabPage.
      tabPage.Visible = false;
      Controls.Add(tabPage);
      tabPages.Add(tabPage);
      // The lambda captures this page, so each button selects its own page.
      tabButton.CommandClick += (sender, EventArgs) => SelectedTabPage = tabPage;      
      return tabPage;
    }

    public void ArrangeContent( )
    {
      
      // Sorting both lists by Position keeps buttons and pages in the same order whatever order
      // they were added in.
      tabPages.Sort(delegate(CommandsTabPage x, CommandsTabPage y) { return x.Position.CompareTo(y.Position); });
      tabButtons.Sort(delegate(CommandPictureBox x, CommandPictureBox y) { return x.Position.CompareTo(y.Position); });

      // Header layout runs first so MinHeight is current before it is used as each page's Top.
      AdjustControls();
      foreach (CommandsTabPage tabpage in TagPages)
      {
        tabpage.Top = MinHeight;
        tabpage.ArrangeContent();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (SelectedTabPage != null)
      {
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
        e.Graphics.InterpolationMode=System.Drawing.Drawing2D.InterpolationMode.High;

        // The separator sits IndentTop below the selected button; for a 60-pixel button, y is 70.
        int y = SelectedTabPage.TabButton.Height + IndentTop;        
        if (TabPageBorderHeight > 0)
        {
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, y, 1, TabPageBorderHeight), TabPageBorderColor, TabPageBorderColor2, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
          {
            e.Graphics.FillRectangle(brush, 0, y, Width, TabPageBorderHeight);
          }
        }
        else
        {
          e.Graphics.DrawLine(TabPageBorderPen, 0, y, Width, y);
        }

        // With y at 70, the header gradient covers the lower half of the header, from 35 down 35
        // pixels.
        int yH = y / 2;
        int yL = yH;
        int x = SelectedTabPage.TabButton.Left;
        
        int width = SelectedTabPage.TabButton.Width;
        if (DrawTabHeaderGradient)
        {
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, yH, Width, yL), Color.Transparent, TabPageHeaderColor2, 90))
          {
            e.Graphics.FillRectangle(brush, brush.Rectangle);
          }
          // A white block under the selected button, reaching 3 pixels past the separator, makes
          // that tab look open into the page.
          e.Graphics.FillRectangle(System.Drawing.Brushes.White, x, yH, width, y + 3);
        }

        if (TabPageSelectionType == TabPageSelectionType.Rectanle)
        {
          // For y at 70 this gives two 1-pixel side lines from 31 to 70, fading in from
          // transparent toward the border color at the left and right edges of the selected
          // button.
          yH = y - 39;
          y = 39;
          yL = y + 2;
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, yH - 1, 1, yL - 1), Color.Transparent, TabPageBorderColor, 90))
          {
            e.Graphics.FillRectangle(brush, x, yH, 1, y);
            e.Graphics.FillRectangle(brush, width + x, yH, 1, y);
          }
        }
        else
        {
          using (System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush (TabPageBorderColor))
          {
            // An upward triangle 20 pixels wide and 13 high, centered on the selected button, with
            // its base one pixel below the separator.
            Point[] trianglePoints={new Point(x+width/2-IndentTop,y+1),new Point(x+width/2,y-12),new Point(x+width/2+IndentTop,y+1)};
            System.Drawing.Drawing2D.GraphicsPath gr=new System.Drawing.Drawing2D.GraphicsPath();
            gr.StartFigure();
            gr.AddLines(trianglePoints);
            gr.CloseFigure();
            e.Graphics.FillPath(sb, gr);
          }
        }
      }
    }

    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize(eventargs);
      AdjustControls();
    }

    private void AdjustControls()
    {
      // Each button sizes itself first so the tallest one sets the header height.
      int height = 0;
      foreach (CommandPictureBox tabButton in tabButtons)
      {
        tabButton.AdjustControls();
        height = Math.Max(height, tabButton.Height);
      }

      int left = 0;
      foreach (CommandPictureBox tabButton in tabButtons)
      {          
          // Buttons run left to right with a 5-pixel gap before each; widths 80 and 100 give lefts
          // 5 and 90.
          tabButton.Left = left+TabCaptionIndent;
          left = tabButton.Right;
        
      }
      
      foreach (CommandsTabPage tabPage in tabPages)
      {
        // Page height subtracts the MinHeight held when the method starts; the new header height
        // is stored only on the next line.
        tabPage.Size = new Size(this.Width, this.Height - MinHeight);
      }

      // A 60-pixel-tall tallest button gives a header height of 60 + 10 + 5 = 75.
      MinHeight = height + IndentTop + TabCaptionIndent;
    }
    #endregion 
  }


  /// <summary>
  /// One tab's content: a scrollable inner panel holding command boxes, laid out in
  /// CommandsGroupCount columns.
  /// </summary>
  internal sealed class CommandsTabPage : Panel
  {
    #region Фields

    private const int GroupNameIndent = 0;
    private const int MinCommandLeftPosition = 15;
    /// <summary>
    /// Number of columns the command boxes are laid out in.
    /// </summary>
    private const int CommandsGroupCount = 2;

    private List<CommandPictureBox> commands;
    /// <summary>
    /// Width of the widest command box, set by ArrangeContent; it is the lower bound for the column
    /// width.
    /// </summary>
    private int commandsWidth;

    private Font commandFont;
    private int position;

    private TransparentPictureBox commandsPanel;

    private int minCommandHeight;

    private Color labelColor;
    private Color labelSelectedColor;

    private Color? descriptionColor;

    #endregion 

    #region Constructors

    internal CommandsTabPage(int position, int minCommandHeight)
    {
      DoubleBuffered = true;
      this.position = position;
      commands = new List<CommandPictureBox>();
      Devart.Shell.Common.Utils.WinUtils.FixFPU();
      // Every command box on this page shares this bold 10-point caption font.
      commandFont = new Font(Devart.Shell.VisualStyleConstants.FontUI.FontFamily, 10, FontStyle.Bold);
      commandsPanel = new TransparentPictureBox();
      // The inner panel scrolls when the command rows are taller than the page; AdjustControls
      // sets its scroll size from MinHeight.
      commandsPanel.AutoScroll = true;
      Controls.Add(commandsPanel);
      this.minCommandHeight = minCommandHeight;
    }

    #endregion

    #region Properties

    public Devart.Shell.ICommand AlternativeCommand { get; set; } 

    public int MinHeight { get; set; }
    
    public int Position
    {
      get { return position; }
      set { position = value; }
    }

    public CommandPictureBox TabButton { get; set; }

    public Color LabelColor 
    {
      get { return labelColor; }
      set
      {
        if (labelColor != value)
        {
          labelColor = value;
          foreach (CommandPictureBox commandBox in commands)
          {
            commandBox.LabelForeColor = value;
          }
        }
      }
    }

    public Color LabelSelectedColor
    {
      get { return labelSelectedColor; }      
      set
      {
        if (labelSelectedColor != value)
        {
          labelSelectedColor = value;
          foreach (CommandPictureBox commandBox in commands)
          {
            commandBox.LabelSelectedForeColor = value;
          }
        }
      }
    }

    public Color? DescriptionColor
    {
      get { return descriptionColor; }
      set 
      {
        if (descriptionColor != value)
        {
          descriptionColor = value;
          // When the value becomes null the boxes keep their current description color.
          if (descriptionColor.HasValue)
          {
            foreach (CommandPictureBox commandBox in commands)
            {
              commandBox.DescriptionForeColor = descriptionColor.Value;
            }
          }
        }
      }
    }

    public Color? RecentListBorderColor { get; set; }
    #endregion 

    #region Methods

    public CommandPictureBox AddCommand(string commandName, string commandGroup, string caption,string description, int position, Image image, Image hotImage)
    {
      // Adds a command with no recent-file list; -1 and false are passed as the recent item image
      // id and the button flag.
      return AddCommand(commandName, commandGroup, caption, description, position, image, hotImage, null, null, -1, false);
    }

    public CommandPictureBox AddCommand(string commandName, string commandGroup, string caption, string description, int position, Image image, Image hotImage,Devart.Shell.IRecentFileProvider recentFileProvider,string extensionFilter,int recentItemImageId,bool withButtons)
    {
      // Falls back to AlternativeCommand when the named command is not found; with neither, no box
      // is created and null is returned.
      Devart.Shell.ICommand command = Devart.Shell.ServiceManager.Commands.FindCommand(commandName, commandGroup);
      if (command == null)
      {
        command = AlternativeCommand;
        if (command == null)
        {
          return null;
        }
      } 

      CommandPictureBox commandBox = new CommandPictureBox(command, caption, position, image, hotImage);
      commandBox.AssignRecentList(recentFileProvider, extensionFilter, recentItemImageId, withButtons);
      commandBox.LabelFont = commandFont;
      commandBox.LabelForeColor = LabelColor;
      commandBox.LabelSelectedForeColor = LabelSelectedColor;
      if (DescriptionColor.HasValue)
      {
        if (DescriptionColor.HasValue)
        {
          commandBox.DescriptionForeColor = DescriptionColor.Value;
        }
      }

      if (RecentListBorderColor.HasValue)
      {
        if (RecentListBorderColor.HasValue)
        {
          commandBox.RecentListBorderColor = new Color?(RecentListBorderColor.Value);
        }
      }

      commandBox.CaptionAlignment=CaptionAlignment.TopLeft;
      // An empty description is replaced by the command's tooltip; the description line is shown
      // only if either is non-empty.
      if(string.IsNullOrEmpty(description))
      {
        description = command.ToolTip;
      }
      if(!string.IsNullOrEmpty(description))
      {
        commandBox.Description = description;
        commandBox.DescriptionVisible = true;
      }
      

      // The box goes into the scrolling inner panel, not onto the page directly, and stays
      // unplaced until ArrangeContent or a resize runs AdjustControls.
      commandsPanel.Controls.Add(commandBox);
      commands.Add(commandBox);

      return commandBox;
    }

    public void ArrangeContent()
    {
      // Sorting by Position fixes the reading order: left column then right, row by row.
      commands.Sort(delegate(CommandPictureBox x, CommandPictureBox y) { return x.Position.CompareTo(y.Position); });
      commandsWidth = 0;
      for (int i = 0; i < commands.Count; i++)
      {
        commandsWidth = Math.Max(commandsWidth, commands[i].Width);
      }
      AdjustControls();
    }

    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize(eventargs);
      AdjustControls();
      // Invalidate so the rounded border is redrawn at the new size.
      Invalidate();
    }
    
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      CommandsTabControl tabControl = Parent as CommandsTabControl;
      // The border is drawn only when the page sits directly in a CommandsTabControl whose
      // DrawTabPageBorder is set.
      if(tabControl!=null && tabControl.TabPageBorderPen != null && tabControl.DrawTabPageBorder)
      {
        // Width and height are reduced by one so the right and bottom edges of the path fall
        // inside the client area.
        System.Drawing.Drawing2D.GraphicsPath tabPageBorderPath = Devart.Shell.Common.Utils.WinUtils.CreateRoundedRectanglePath(new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1), 20);
        e.Graphics.DrawPath(tabControl.TabPageBorderPen, tabPageBorderPath);
      }
    }

    private void AdjustControls()
    {
      CommandsTabControl tabControl = Parent as CommandsTabControl;

      if (tabControl != null)
      {
        // Without a CommandsTabControl parent, the inner panel keeps its current location.
        commandsPanel.Location = new Point(tabControl.CommandsIndentLeft + MinCommandLeftPosition, tabControl.CommandsIndentTop);
      }
      commandsPanel.Height = Height - commandsPanel.Top;
      commandsPanel.Width = Width - commandsPanel.Left;
      // Uses the MinHeight from the previous layout pass, since the new value is computed at the
      // end of this method.
      commandsPanel.AutoScrollMinSize = new Size(0, MinHeight - commandsPanel.Top);

      // Columns split the panel width less 10 pixels, but are never narrower than the widest
      // command; a 610-pixel panel gives 300, or 350 if a command is 350 wide.
      int maxWidth = Math.Max((commandsPanel.Width - 10) / CommandsGroupCount, commandsWidth);
      int columnNo = 0;
      int currentpos = 0;
      int top = 0;
      
      int maxHeight = 0;

      foreach (CommandPictureBox commandBox in commands)
      {
        commandBox.Left = columnNo * maxWidth;
        commandBox.Top = top;
        
        commandBox.PrefferedWidth = maxWidth;
        commandBox.AdjustControls();
        // Row height is the largest of minCommandHeight and each box's height plus 8; with
        // minCommandHeight 50 and boxes of 30 and 60, the row is 68.
        maxHeight = Math.Max(maxHeight, Math.Max(minCommandHeight,commandBox.Height+8));
        // After each CommandsGroupCount boxes the row height is added to top and the next row
        // starts at column zero.
        if (++columnNo >= CommandsGroupCount)
        {
          top += maxHeight;
          columnNo = 0;
          maxHeight = 0;
          currentpos++;
        }
      }

      // Total content height below the top of the page, used for scrolling on the next layout
      // pass.
      MinHeight = commandsPanel.Top + top + 5;
    }
    #endregion Methods
  }

}
