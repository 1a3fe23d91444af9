/*
 * Binds tag values from a tag subscription manager to properties of IBindingNotification objects.
 * Subscribe records a (source, property, index) binding and asks the manager for a TagSubscriber.
 * The manager reports values through UpdateTagValue, which queues them on the dispatcher, where
 * updateTagCallback finds the binding by subscription handle and calls UpdateBinding. Connection
 * changes from the FutureObserver drive Connect and Disconnect: going online re-creates every
 * recorded binding, and going offline first pushes null values to all bindings. The subscriptions
 * list is shared between threads and is locked for each scan or change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Diagnostics;
using System.Windows;
using FENRATRA.Talnedor.Operator.Runtime;


namespace FENRATRA.Talnedor
{
  internal class LiveValueService: ILiveValueService, ITagValueUpdateCallback
  {
    /// <summary>
    /// One property binding. Its TagSubscriber supplies the tag name and the handles used for
    /// lookups, and TagType is learned from the latest non-null value so that SetTagValue can
    /// convert to it.
    /// </summary>
    private class Subscription
    {
      public TagSubscriber Subscriber { get; set; }
      public IBindingNotification SourceObject { get; set; }
      public string PropertyName { get; set; }
      public Type TagType { get; set; }
      /// <summary>
      /// Passed to UpdateBinding and part of the duplicate check in AlreadySubscribed; Subscribe
      /// defaults it to -1.
      /// </summary>
      public int Index;
    }
    private delegate void UpdateTagCallback(List<Subscription> subscriptions, int clientHandle, int subscriptionHandle, object value, ushort quality, long time);
    
    private bool isConnected;

    private ISym3OperatorClient client;

    private IMTagSubscriptionManager tagSubscriptionManager;

    private UpdateTagCallback updateTagCallback;
        
    private List<Subscription> subscriptions;

    private FENRATRA.ILogger m_Logger;

    public LiveValueService(ISym3OperatorClient client)
    {
      // Runs on the dispatcher thread, queued by UpdateTagValue. The list argument is the shared
      // subscriptions list, so it is locked for the lookup, but UpdateBinding is called outside
      // the lock.
      updateTagCallback = delegate(List<Subscription> subscriptions, int clientHandle, int subscribtionHandle, object value, ushort quality, long time)
      {
        Subscription subscription = null;

        lock(subscriptions)
        {
          
          foreach(var sub in subscriptions)
          {
            if(sub.Subscriber.subscriptionHandle == subscribtionHandle)
            {
              subscription = sub;
              break;
            }
          }
        }

        if(subscription == null)
        {
          return;
        }

        if(value != null)
        {
          subscription.TagType = value.GetType();
        }
        subscription.SourceObject.UpdateBinding(subscription.PropertyName, subscription.Index, value, (Quality)quality);
      };
    
      subscriptions = new List<Subscription>();

      m_Logger = new FENRATRA.NullLogger();
      m_Logger = LoggerFactory.Instance.Create("Sym3OperatorClient.LiveValueService");
      m_Logger.Info("LiveValueService created.");

      this.client = client;
      tagSubscriptionManager = ((Sym3OperatorProject) client.Project).SimulationContext.TagSubscriptionManager;

      ((Sym3OperatorProject) client.Project).SimulationContext.FutureObserver.OnConnectionStateChange +=
        new ConnectionStateChangeEventHandler(FutureObserver_OnConnectionStateChange);
    }



    public void Start()
    {
    }

    /// <summary>
    /// Skips null sources and duplicates of the same source, property and index, so repeated calls
    /// yield one binding and one manager subscription.
    /// </summary>
    public void Subscribe(IBindingNotification sourceObject, string propertyName, string expression, int index = -1)
    {
      if(sourceObject == null)
      {
        return;
      }

      if(AlreadySubscribed(sourceObject, propertyName, index))
      {
        return;
      }
      
      Subscription subscription = new Subscription();
      subscription.SourceObject = sourceObject;
      subscription.PropertyName = propertyName;
      subscription.Index = index;
      lock(subscriptions)
      {
        // The manager subscription is created under the list lock, so a value lookup in
        // updateTagCallback waits until the binding holding the new handle has been added.
        TagSubscriber sub = tagSubscriptionManager.Subscribe(expression, 500);
        subscription.Subscriber = sub;
        subscriptions.Add(subscription);
        m_Logger.Info("ADD subscription [H=" + sub.subscriptionHandle + "] for " + sourceObject + " PropertyName = " + propertyName);
      }
    }

    /// <summary>
    /// Removes every binding of the source, whatever its property or index, and cancels each one's
    /// manager subscription using its client and subscription handles.
    /// </summary>
    public void Unsubscribe(IBindingNotification sourceObject)
    {
      if(sourceObject == null)
      {
        return;
      }

      List<Subscription> removedSubscriptions = new List<Subscription>();
      lock(subscriptions)
      {
        foreach(var subscription in subscriptions.ToList())
        {
          if(subscription != null && subscription.SourceObject == sourceObject)
          {
            removedSubscriptions.Add(subscription);
          }
        }

        foreach(var removedSubscription in removedSubscriptions)
        {
          subscriptions.Remove(removedSubscription);
          tagSubscriptionManager.Unsubscribe(removedSubscription.Subscriber.clientHandle, removedSubscription.Subscriber.subscriptionHandle);
          m_Logger.Info("REMOVE subscription [H=" + removedSubscription.Subscriber.subscriptionHandle + "] for " + removedSubscription.SourceObject + " PropertyName = " + removedSubscription.PropertyName);
        }
      }
    }

    /// <summary>
    /// Returns false only for a null tag name. When a binding already watches the tag, the value is
    /// converted to that binding's learned TagType and written through its handles; otherwise it is
    /// written by tag name, unconverted.
    /// </summary>
    public bool SetTagValue(string tagName, object value)
    {
      if(tagName == null)
      {
        return false;
      }

      Subscription subscription = null;
      lock(subscriptions)
      {
        try
        {
          foreach(var sub in subscriptions)
          {
            if(sub.Subscriber.tagName == tagName)
            {
              subscription = sub;
              break;
            }
          }
        }
        catch(Exception ex)
        {
          m_Logger.Error("Error while iterating through subscriptions to find tag [{0}] in SetTagValue: {1}", tagName, ex.Message);
        }
      }

      if(subscription != null)
      {
        object convertedValue = ConvertValue(subscription.TagType, value);
        tagSubscriptionManager.SetTagValue(subscription.Subscriber.clientHandle, subscription.Subscriber.subscriptionHandle, convertedValue);
      }
      else
      {
        tagSubscriptionManager.SetTagValue(tagName, value);
      }
      
      return true;
    }

    /// <summary>
    /// Registers this object as the manager's value callback after going online, and then
    /// Resubscribe re-creates every binding. The isConnected flag makes repeated connect
    /// notifications do nothing.
    /// </summary>
    private void Connect()
    {
      if(isConnected)
      {
        return;
      }

      tagSubscriptionManager.GoingOnline(true);
      tagSubscriptionManager.TagValueUpdateCallback = (ITagValueUpdateCallback) this;

      isConnected = true;

      Resubscribe();
    }

    /// <summary>
    /// Only takes the manager offline; the bindings stay in the list so that the next Connect can
    /// re-create them.
    /// </summary>
    private void Disconnect()
    {
      if(!isConnected)
      {
        return;
      }

      tagSubscriptionManager.GoingOnline(false);

      isConnected = false;
    }

    /// <summary>
    /// Converts with Convert.ChangeType, e.g. the string "12" becomes int 12 when destinationType
    /// is int. On any exception, including a null destinationType before any value was seen, the
    /// input is returned unchanged.
    /// </summary>
    private object ConvertValue(Type destinationType, object valueToConvert)
    {
      object result = valueToConvert;
      try
      {
        result = Convert.ChangeType(valueToConvert, destinationType);
      }
      catch(Exception)
      {
      }
      return result;
    }
    
    /// <summary>
    /// The list is copied and cleared before Subscribe is called, because otherwise
    /// AlreadySubscribed would find each binding and skip it. Each binding returns as a new
    /// Subscription with a new TagSubscriber, so its TagType starts empty again.
    /// </summary>
    private void Resubscribe()
    {
      List<Subscription> copyOfSubscriptions = new List<Subscription>();

      lock(subscriptions)
      {
        foreach(var subscription in subscriptions.ToList())
        {
          copyOfSubscriptions.Add(subscription);
        }

        subscriptions.Clear();
      }

      foreach(var subscription in copyOfSubscriptions)
      {
        Subscribe(subscription.SourceObject, subscription.PropertyName, subscription.Subscriber.tagName, subscription.Index);
      }
    }

    private bool AlreadySubscribed(IBindingNotification sourceObject, string propertyName, int index)
    {
      lock(subscriptions)
      {
        try
        {
          foreach(var subscription in subscriptions)
          {
            if(subscription.SourceObject == sourceObject && subscription.PropertyName == propertyName && subscription.Index == index)
            {
              return true;
            }
          }
        }
        catch(Exception ex)
        {
          m_Logger.Error("Error while iterating subscriptions to find if a binding is already subscribed: propertyName:[{0}]; index:[{1}]; ErrorMessage:[{2}]", propertyName, index, ex.Message);
        }
      }

      return false;
    }

    private void FutureObserver_OnConnectionStateChange(bool connected)
    {
      if(!connected)
      {
        // Bad quality is pushed to every binding before going offline so screens show the loss.
        // Each subscription's own index is used.
        SendBackQualityToAllSubscribers();
        Disconnect();
      }
      else
      {
        Connect();
      }
    }

       
    private void SendBackQualityToAllSubscribers()
    {
      lock(subscriptions)
      {
        foreach(var subscription in subscriptions.ToList())
        {
          Quality quality = (Quality)0xFFFF;
          subscription.SourceObject.UpdateBinding(subscription.PropertyName, subscription.Index, null, quality);
        }
      }
    }

    /// <summary>
    /// The manager calls this once Connect has registered this object; it only queues the work on
    /// the client's dispatcher.
    /// </summary>
    public void UpdateTagValue(int clientHandle, int subscribtionHandle, object value, ushort quality, long time)
    {
      m_Logger.Debug("UpdateTagValue callback. subscribtionHandle = " + subscribtionHandle + "; Value = " + value);
      // The shared list is passed along, and the callback takes its lock on the dispatcher thread.
      // Mono's dispatcher has only the overloads that take a priority (BeginInvoke(Delegate, object[]) throws there).
      client.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, updateTagCallback, subscriptions, new object[] { clientHandle, subscribtionHandle, value, quality, time });
    }
  }
}
