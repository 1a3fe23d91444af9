namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Logs an expression or an equipment property, sampled or triggered.
    /// </summary>
    public interface IDatalog : IBaseObject
    {
        string Expression { get; set; }
        IBaseEquipment Equipment { get; set; }
        string EquipmentName { get; }
        string EquipmentProperty { get; set; }  // no need to check the property, any property name can be set 
        DatalogSamplingType SamplingType { get; set; }
        /// <summary>
        /// Only used with the sampling types that sample on a timer.
        /// </summary>
        int SamplingPeriod { get; set; }
        DatalogTriggerType Trigger { get; set; }
        StoreDataType StoreDataType { get; set; }
    }
}
