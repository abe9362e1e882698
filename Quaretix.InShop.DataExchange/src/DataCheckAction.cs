/*
 * Runs the data checkers listed in the "dataExchange/dataCheckAction" configuration section as one
 * exchange action. The constructor creates each configured checker and keeps it in the full list,
 * and also in the active list when it is enabled. ProcessAction steps through every checker with
 * progress reporting and records a sub-result for each. It then throws a single exception listing
 * every failure. Without the section the action is disabled and has no checkers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using System.Configuration;

namespace Quaretix.InShop.DataExchange
{
  public class DataCheckAction : BaseExchangeAction
  {
    private List<IDataChecker> checkers ;
    private List<IDataChecker> activeCheckers ;
    private List<IDataChecker> errorDataChecker;
    private BusinessCore businessCore;
    private UserData userData;
    private bool isEnable;
    private bool isContextCheck;

    /// <summary>
    /// Context checking is on by default; the flag is passed to every CheckData call.
    /// </summary>
    public DataCheckAction(BusinessCore businessCore, UserData userData)
      :this(businessCore, userData, true)
    {
    }

    public DataCheckAction(BusinessCore businessCore, UserData userData, bool isContextCheck)
    {
      checkers = new List<IDataChecker>();
      activeCheckers = new List<IDataChecker>();
      DataCheckActionSection section = ConfigurationManager.GetSection("dataExchange/dataCheckAction") as DataCheckActionSection;
      if (section == null)
      {
        isEnable = false;
      }
      else
      {
        isEnable = section.IsEnable;
        IDataChecker checker;
        foreach (DataCheckerElement checkerelem in section.DataCheckers)
        {
          // Each checker type needs a constructor taking the business core and user data, in that
          // order.
          checker = (IDataChecker)Activator.CreateInstance(Type.GetType(checkerelem.Type, false),
            new object[] { businessCore, userData });
          checker.IsEnable = checkerelem.IsEnable;
          checker.Name = checkerelem.Name;
          checkers.Add(checker);
          if (checker.IsEnable)
            activeCheckers.Add(checker);
        }
      }

      this.businessCore = businessCore;
      this.userData = userData;
      this.isContextCheck = isContextCheck;
    }

    public ReadOnlyCollection<IDataChecker> AllDataChecker
    {
      get
      {
        return new ReadOnlyCollection<IDataChecker>(checkers);
      }
    }

    public ReadOnlyCollection<IDataChecker> ActiveDataChecker
    {
      get
      {
        return new ReadOnlyCollection<IDataChecker>(activeCheckers);
      }
    }

    public ReadOnlyCollection<IDataChecker> ErrorDataChecker
    {
      get
      {
        return new ReadOnlyCollection<IDataChecker>(errorDataChecker);
      }
    }

    /// <summary>
    /// The count includes disabled checkers, matching the one Next call made for each checker.
    /// </summary>
    protected override void Load()
    {
      // nastaveni poctu zpracovavanych polozek dat
      _Count = checkers.Count;
      base.Load();
    }

    protected override EnumFinishState ProcessAction()
    {
      // The failure list is assigned only here, so ErrorDataChecker reflects the latest run.
      errorDataChecker = new List<IDataChecker>();
      StringBuilder resultReason = new StringBuilder() ;
      // A disabled action does no checking and returns NOACTION.
      if (!isEnable) return EnumFinishState.NOACTION;

      foreach (IDataChecker dataChecker in checkers)
      {
        Next(dataChecker.Name, checkers.Count, EnumFinishState.NONE, out _Cancel);
        if (_Cancel) return EnumFinishState.FAILINTERRUPT;

        // Disabled checkers still take a progress step but report NOACTION.
        if (!dataChecker.IsEnable)
        {
          RunFinishSubAction(EnumFinishState.NOACTION);
          continue;
        }

        if (dataChecker.CheckData(isContextCheck))
        {
          RunFinishSubAction(EnumFinishState.SUCCESS);
        }
        else
        {
          RunFinishSubAction(EnumFinishState.FAIL);
          errorDataChecker.Add(dataChecker);
          resultReason.AppendLine(string.Format("{0} : {1}",dataChecker.Name, dataChecker.FailedReason));
        }
      }

      // Failures are raised as one exception instead of being returned as a finish state. Its
      // message has one "name : reason" line per failed checker.
      if (errorDataChecker.Count>0)
        throw new Exception(resultReason.ToString());
      return EnumFinishState.SUCCESS;
    }
  }
}
