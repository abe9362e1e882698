/*
 * Runs an ordered list of wizard forms as modal dialogs and hands one shared data object to each
 * page. ProcessWizzard drives the navigation: a Yes result moves forward, No moves back, and any
 * other result ends the loop. The last window position is carried over to the page shown next.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  public class FormList : List<WizardForm>
  {
    /// <summary>
    /// A value of -1 means no page has been shown yet.
    /// </summary>
    private int cursor = -1;

    public int Cursor
    {
      get
      {
        return cursor;
      }
    }

    private Object _WizzardData;
    public object WizzardData
    {
      set { _WizzardData = value; }
      get
      {
        return _WizzardData;
      }
    }

    public FormList(Object inWizzardData)
    {
      _WizzardData = inWizzardData;
    }

    public void Next(EventArgs Args)
    {
      // Once the cursor reaches Count, this call only increments it and shows nothing.
      cursor++;
      if (cursor < this.Count)
        this[cursor].ShowDialog();
    }

    public void Previous(EventArgs Args)
    {

    }

    public void Finish(EventArgs Args)
    {

    }

    public void Storno(EventArgs Args)
    {

    }

    /// <summary>
    /// Projde postupne jednotlive stranky okna az do konce, na prvni stisk tlac. back se vrati o krok dozadu.
    /// </summary>
    public void ProcessWizzard()
    {
      int winLeft = 0;
      int winTop = 0;

      if (Count > 0)
      {
        // Resetting to -1 makes the first Yes show page 0.
        cursor = -1;
        System.Windows.Forms.DialogResult dlgRes = System.Windows.Forms.DialogResult.Yes;

        while (dlgRes == System.Windows.Forms.DialogResult.Yes || dlgRes == System.Windows.Forms.DialogResult.No)
        {
          if (cursor > -1)
          {
            // The position is taken from the page that just closed. Zero coordinates are skipped
            // below, so that page keeps its own placement.
            winLeft = this[cursor].Left;
            winTop = this[cursor].Top;
          }

          if (dlgRes == System.Windows.Forms.DialogResult.Yes) //prochazi vpred
          {
            if (cursor < Count - 1)
            {

              // The first page keeps its own StartPosition. Later pages switch to Manual so the
              // copied Left and Top take effect.
              if (cursor != -1)
                this[cursor + 1].StartPosition = System.Windows.Forms.FormStartPosition.Manual;

              cursor++;
              this[cursor].WizzardData = WizzardData;
              if (winLeft > 0) this[cursor].Left = winLeft;
              if (winTop > 0) this[cursor].Top = winTop;
              dlgRes = this[cursor].ShowDialog();
            }
            else
              dlgRes = System.Windows.Forms.DialogResult.OK;
          }
          else //prochazi vzad
          {
            // With three pages, the results Yes, Yes, No show pages 0, 1, 2 and then 1. A No on
            // page 0 shows page 0 again.
            if (cursor > 0)
            {
              cursor--;
              this[cursor].StartPosition = System.Windows.Forms.FormStartPosition.Manual;
              if (winLeft > 0) this[cursor].Left = winLeft;
              if (winTop > 0) this[cursor].Top = winTop;
              this[cursor].WizzardData = WizzardData;
              dlgRes = this[cursor].ShowDialog();
            }
            else
              dlgRes = this[cursor].ShowDialog();
          }
        }
      }
    }
  }
}
