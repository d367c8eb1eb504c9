namespace JalreRio {
  /// <summary>
  /// Base for pluggable modules. By default a module is not available, Init fails, and stopping
  /// always counts as done.
  /// </summary>
  public abstract class WkModuleBase : IWkModuleBase, IWkModuleAvailableOrNot, IWkStoppable {
    public abstract object InvokeFunction(string function, object[] mParam);
    public object Result { get; protected set; }
    /// <summary>
    /// Status string that modules can compare results against.
    /// </summary>
    public string OK { get { return CWKLNG.NOWKT("OK"); } }

    /// <summary>
    /// If something takes too long, process the stoprequest (turn off).
    /// This function turns off all activities that uses Tablet CPU time
    /// other tasks may be running in the background (CPU time sensitive).
    /// </summary>
    public virtual void StopRequest() {}
    /// <summary>
    /// If something takes too long, go on and process further tasks (turn on).
    /// This function turns on all activities we stopped with stoprequest before.
    /// </summary>
    /// <returns></returns>
    public virtual bool StopDone() { return true; }

    public virtual bool Init(object par) { return false; }
    public virtual bool IsAvailable() { return false; }
    public bool Enabled { get; protected set; }
    protected WkModuleBase() {}
  }
}
