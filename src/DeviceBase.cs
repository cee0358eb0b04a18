using System.Collections.Generic;

/// <summary>
/// Base of PortSession and SerialDeviceSession2: the DeviceBase2 jobs under the names these
/// sessions override. Its connect takes a cancel token and a one-shot flag instead of
/// reading Logger.CancelRequested and mode.
/// DecodeFrame is the decode-only job in DeviceBase2 but the send-and-decode job here, so this
/// class declares a new DecodeFrame; through a DeviceBase2 reference DecodeFrame still decodes only.
/// </summary>
public class DeviceBase : DeviceBase2
{
    // ---- Connect and identify: the token may be null; oneShot closes after the identification ----

    public override void Start()
    {
        this.RunSession(null, this.mode != ConnectionMode.Normal);
    }

    public virtual void RunSession(CancelToken token, bool oneShot)
    {
        this.Connect(token, oneShot);
    }

    public virtual void Connect(CancelToken token, bool oneShot)
    {
        this.RunSession(token, oneShot);
    }

    // ---- Read the fault codes ----

    public override List<LabelInfo> ReadFaults()
    {
        return this.ReadAllRecords();
    }

    public virtual List<LabelInfo> ReadAllRecords()
    {
        return this.ReadChannelList();
    }

    public virtual List<LabelInfo> ReadChannelList()
    {
        return this.ReadAllRecords();
    }

    // ---- Clear the fault codes ----

    public override void ClearFaults()
    {
        this.BuildConfigFrame();
    }

    public virtual void BuildConfigFrame()
    {
        this.InitializeFrames();
    }

    public virtual void InitializeFrames()
    {
        this.BuildConfigFrame();
    }

    // ---- Run one command entry ----

    protected override void RunCommandCore(DeviceEntry entry)
    {
        this.ProcessCommand(entry);
    }

    protected virtual void ProcessCommand(DeviceEntry entry)
    {
        this.DispatchRequest(entry);
    }

    protected virtual void DispatchRequest(DeviceEntry entry)
    {
        this.ProcessCommand(entry);
    }

    // ---- Send a request and decode its reply ----

    public override string ReadValue(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeFrame(request, key, offset, length, tags, extra);
    }

    public new virtual string DecodeFrame(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.ParseResponse(request, key, offset, length, tags, extra);
    }

    public virtual string ParseResponse(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeFrame(request, key, offset, length, tags, extra);
    }

    // ---- Decode the value out of a reply ----

    public override string DecodeValue(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeSlice(response, key, offset, length, tags, extra);
    }

    public virtual string DecodeSlice(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodePayload(response, key, offset, length, tags, extra);
    }

    public virtual string DecodePayload(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeSlice(response, key, offset, length, tags, extra);
    }
}
