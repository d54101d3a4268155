/*
 * Abstract base class for ad providers. Initialize stores the manager and the two callbacks, and a
 * subclass later calls OnInitSuccess or OnInitFailed to report how initialization went.
 * m_isUpdated is a flag that Exchange clears and IsUpdated reports.
 */
using UnityEngine;

public abstract class AdvertiseDelegator : MonoBehaviour 
{
  protected AdvertiseManager m_manager = null;

  protected System.Action m_initSuccessHandler;
  protected System.Action m_initFailedHandler;
  protected bool m_isUpdated = false;

  public virtual void Initialize(AdvertiseManager manager, System.Action succesHandler, System.Action failedHandler)
  {
    m_manager = manager;
    m_initSuccessHandler = succesHandler;
    m_initFailedHandler = failedHandler;
  }

  public virtual void Uninitialize()
  {
    m_manager = null;
  }

  /// <summary>
  /// Dereferences m_manager, so it must run after Initialize and before Uninitialize.
  /// </summary>
  protected virtual void OnInitSuccess()
  {
    m_manager.IsReady = true;
    if (m_initSuccessHandler != null)
      m_initSuccessHandler();
  }
  
  protected virtual void OnInitFailed()
  {
    if (m_initFailedHandler != null)
      m_initFailedHandler();
  }

  public virtual bool IsUpdated()
  {
    return m_isUpdated;
  }

  public virtual void Exchange()
  {
    m_isUpdated = false;
  }

  public abstract bool ShowFeaturedAd();

  public abstract bool ShowAdList();
}
