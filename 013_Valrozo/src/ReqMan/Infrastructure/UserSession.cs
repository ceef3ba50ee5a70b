/*
 * Keeps a user's info and the currently selected project, and announces each project change three
 * ways: a Prism event-aggregator event, a plain .NET event, and a PropertyChanged notification.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using Microsoft.Practices.Prism.Events;
using Valrozo.Infrastructure;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Infrastructure
{
  public class UserSession : IUserSession
  {
    IProject currentProject;

    CurrentProjectChangedEvent currentProjectChangedEvent;

    public event EventHandler<CurrentProjectChangedEventArgs> CurrentProjectChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    public UserSession(UserInfo userInfo, IEventAggregator eventAggregator)
    {
      Contract.Requires<ArgumentNullException>(userInfo != null);
      Contract.Requires<ArgumentNullException>(eventAggregator != null);

      this.UserInfo = userInfo;
      // The aggregator event is fetched once here so the CurrentProject setter can publish without
      // holding the aggregator.
      this.currentProjectChangedEvent = eventAggregator.GetEvent<CurrentProjectChangedEvent>();
    }

    public IProject CurrentProject
    {
      get
      {
        return this.currentProject;
      }

      set
      {
        // Assigning the project already held, including null over null, raises no notifications.
        if (this.currentProject == value)
          return;

        this.currentProject = value;

        // Listeners are notified in a fixed order: aggregator subscribers, then
        // CurrentProjectChanged handlers, then PropertyChanged listeners; the project passed to
        // them may be null.
        this.currentProjectChangedEvent.Publish(new CurrentProjectChangedEventArgs(this.CurrentProject));
        this.OnCurrentProjectChangedRaised(new CurrentProjectChangedEventArgs(this.CurrentProject));
        this.NotifyPropertyChanged("CurrentProject");
      }
    }

    public IUserInfo UserInfo { get; private set; }

    protected void NotifyPropertyChanged(string propertyName)
    {
      this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnCurrentProjectChangedRaised(CurrentProjectChangedEventArgs e)
    {
      // Copying to a local keeps the null check and the call on the same delegate even if a
      // handler unsubscribes in between.
      EventHandler<CurrentProjectChangedEventArgs> handler = CurrentProjectChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    protected void OnPropertyChanged(PropertyChangedEventArgs args)
    {
      if (this.PropertyChanged != null)
        this.PropertyChanged(this, args);
    }
  }
}
