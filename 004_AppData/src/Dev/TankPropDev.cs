/*
 * Holds an upper value, a lower value and an actual value for a device as plain double properties,
 * with no checks or side effects.
 */
namespace AppData.Dev
{
    public class TankPropDev : BaseDev
    {
        public TankPropDev(BaseDeviceType devType) : base(devType) { }

        double _UpValue;
        public double UpValue
        {
            get { return _UpValue; }
            set { _UpValue = value; }
        }

        double _LowValue;
        public double LowValue
        {
            get { return _LowValue; }
            set { _LowValue = value; }
        }

        double _ActualValue;
        public double ActualValue
        {
            get { return _ActualValue; }
            set { _ActualValue = value; }
        }
    }
}
