/*
 * Represents one editor marker: its public type, a fixed VelneNo style chosen at construction, its
 * text span, tooltip and validity flag, plus the native line styles it has placed in the text
 * source. Changing MarkerType rebuilds those native styles inside a BeginUpdate/EndUpdate pair.
 * Changing TextSpan asks the marker collection to refile the marker under its new line before the
 * span is stored. Delete hands removal back to the owning editor.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Devart.SytaTor
{
	internal class TextMarker : ITextMarker
	{
		#region Members

		/// <summary>
		/// Holds the LStyle objects belonging to this marker; the MarkerType setter recognises its
		/// entries in the source's LineStyles by membership in this list.
		/// </summary>
		private ArrayList _nativeObjects = new ArrayList();
		private CodeEditor _textEditor;
		private TextMarkerType _markerType;
		private MarkerTypes _markerTypeId;
		private Rectangle _textSpan;
		private string _toolTip;
		/// <summary>
		/// Starts true; TextMarkerCollection.Remove clears it so a second removal returns early.
		/// </summary>
		private bool _isValid;

		#endregion Members

		#region Constructors

		public TextMarker(CodeEditor textEditor, TextMarkerType markerType, Rectangle textSpan)
		{
			_textEditor = textEditor;
			_markerType = markerType;
			_textSpan = textSpan;
			_isValid = true;

			// Maps many public marker types onto three VelneNo styles; every type not listed
			// becomes Breakpoint.
			switch (markerType)
			{
				case TextMarkerType.Bookmark:
					_markerTypeId = MarkerTypes.Bookmark;
					break;
				case TextMarkerType.Error:
				case TextMarkerType.StackFrame:
				case TextMarkerType.Other:
				case TextMarkerType.InvalidBreakpoint:
					_markerTypeId = MarkerTypes.Error;
					break;
				default:
					_markerTypeId = MarkerTypes.Breakpoint;
					break;
			}
		}
		#endregion Constructors

		#region Public Properties

		public bool IsValid
		{
			get
			{
				return _isValid;
			}
			set
			{
				_isValid = value;
			}
		}

		#endregion Public Properties

		#region Internal Properties

		/// <summary>
		/// Fixed at construction; the MarkerType setter changes only _markerType, so this id stays
		/// Breakpoint.
		/// </summary>
		internal MarkerTypes VelneNoMarkerType
		{
			get
			{
				return _markerTypeId;
			}
		}

		#endregion Internal Properties

		#region ITextMarker Members

		public void Delete()
		{
			// The editor performs the actual removal.
			_textEditor.InternalDeleteMarker(this);
		}

		public TextMarkerType MarkerType
		{
			get
			{
				return _markerType;
			}
			set
			{
				if (_markerType != value)
				{
					// Only breakpoint-style markers can change type; others throw when given a
					// different type.
					if (_markerTypeId == MarkerTypes.Breakpoint)
					{
						// Assigned before the loop because Priority, read below, switches on
						// _markerType and must give the new type's value.
						_markerType = value;
						VelneNo.Editor.LStyle s = null;
						VelneNo.Editor.ITextSource src = this._textEditor.Source;

						// we need to tell TextSrc that it has been modified
						src.BeginUpdate(VelneNo.Syntax.UpdateReason.Other);
						// The finally guarantees EndUpdate pairs with BeginUpdate even if building
						// a replacement style throws.
						try
						{
							// override existing with converted
							for (int i = 0; i < src.LineStyles.Count; i++)
							{
								s = (VelneNo.Editor.LStyle)src.LineStyles[i];
								if (_nativeObjects.Contains(s))
								{
									// The old style leaves the list and the new one joins it, so
									// the list keeps naming the styles now stored in LineStyles.
									_nativeObjects.Remove(s);
									Rectangle span = TextSpan;
									// update native object
									s = new VelneNo.Editor.LStyle(span.Y, TextSpan.X
										, _textEditor.LinesStyles.IndexOfName(value.ToString())
										, this.Priority
										, null);
									_nativeObjects.Add(s);
									((IList)src.LineStyles)[i] = s;
									// The flag and the single-line LinesChanged call tell the
									// source this line's marker changed.
									src.State |= VelneNo.Editor.NotifyState.BookMarkChanged;
									src.LinesChanged(s.Line, s.Line);
								}
							}
						}
						finally
						{
							src.EndUpdate();
						}
					}
					else
						throw new InvalidOperationException("Cannot change this marker type.");
				}
			}
		}

		public Rectangle TextSpan
		{
			get
			{
				return _textSpan;
			}
			// The collection is told first because UpdateMarker reads the old TextSpan.Y to find
			// where the marker is filed.
			set
			{
				((TextMarkerCollection)_textEditor.SyntaxEdit.Markers).UpdateMarker(this, value.Y);
				_textSpan = value;
			}
		}

		public string ToolTip
		{
			get
			{
				return _toolTip;
			}
			set
			{
				_toolTip = value;
			}
		}

		public ArrayList NativeObjects
		{
			get
			{
				return _nativeObjects;
			}
			set
			{
				_nativeObjects = value;
			}
		}

		public int Priority
		{
			get
			{
				// Higher numbers win when markers share a line; types not listed get 100, above
				// Stepper's 90.
				switch (_markerType)
				{
					case TextMarkerType.Stepper: return 90;
					case TextMarkerType.Bookmark: return 80;
					case TextMarkerType.InvalidBreakpoint: return 70;
					case TextMarkerType.Error: return 60;
					case TextMarkerType.Other: return 50;
					case TextMarkerType.Breakpoint:
					case TextMarkerType.BreakPointEnabled:
					case TextMarkerType.BreakPointDisabled: return 40;
					case TextMarkerType.GridRow: return 30;
					case TextMarkerType.Warning: return 20;
					default: return 100;
				}
			}
		}
		#endregion ITextMarker Members
	}
}
