/*
 * Wraps a drone row and, at construction, parses three text fields into pairs of normal and
 * transformed values. The angle, height and distance methods then pick a value by the
 * isTransformed flag. Other properties cast row fields to drone enums or pass numbers through.
 */
using System;
using System.Globalization;

namespace Pelteto
{
    public class DroneTemplate : BaseDataTemplate<Schemas.drone_t>
    {
        /// <summary>
        /// rotation_z_angle is optional; when it is null or empty, both angles stay 0.
        /// </summary>
        public DroneTemplate(Schemas.drone_t entry) : base(entry)
        {
            if (string.IsNullOrEmpty(entry.rotation_z_angle) == false)
            {
                // Accepts "normal" or "normal/transformed", and a single value serves both states.
                // For example, "15" gives 15 and 15, while "15/30" gives 15 and 30. With three or
                // more parts, the first value is used for both.
                string[] datas = entry.rotation_z_angle.Split('/');
                // Invariant culture makes '.' the decimal separator regardless of the device
                // locale.
                normalZAngle = Convert.ToSingle(datas[0], CultureInfo.InvariantCulture);
                if (datas.Length == 2)
                {
                    transformedZAngle = Convert.ToSingle(datas[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    transformedZAngle = Convert.ToSingle(datas[0], CultureInfo.InvariantCulture);
                }
            }

            // Unlike the angle, height is parsed unconditionally. A null string throws on Split,
            // and an empty one makes Convert.ToSingle throw.
            string[] heights = entry.spawn_height.Split('/');
            normalHeight = Convert.ToSingle(heights[0], CultureInfo.InvariantCulture);
            if (heights.Length == 2)
            {
                transformedHeight = Convert.ToSingle(heights[1], CultureInfo.InvariantCulture);
            }
            else
            {
                transformedHeight = Convert.ToSingle(heights[0], CultureInfo.InvariantCulture);
            }

            // Same one-or-two-value rule as height, and equally required.
            string[] distances = entry.spawn_distance.Split('/');
            normalDistance = Convert.ToSingle(distances[0], CultureInfo.InvariantCulture);
            if (distances.Length == 2)
            {
                transformedDistance = Convert.ToSingle(distances[1], CultureInfo.InvariantCulture);
            }
            else
            {
                transformedDistance = Convert.ToSingle(distances[0], CultureInfo.InvariantCulture);
            }
            checkInvariant();
        }

        public DataCode.Value droneCode { get { return (DataCode.Value)entry.drone_code; } }

        /// <summary>
        /// Derived from the drone code by DroneCode rather than stored in the row.
        /// </summary>
        public int droneIndex { get { return DroneCode.getIndex(droneCode); } }

        public DataCode.Value npcCode { get { return (DataCode.Value)entry.npc_code; } }

        public DroneType droneType { get { return (DroneType)entry.drone_type; } }

        public DroneLoopType droneLoopType { get { return (DroneLoopType)entry.drone_loop_type; } }

        public DroneDirection droneDirection { get { return (DroneDirection)entry.drone_direction; } }

        public DroneLootatType droneLookatType { get { return (DroneLootatType)entry.drone_lookat_type; } }

        public float duration { get { return entry.duaration; } }

        public float spawnDelay { get { return entry.spawn_delay; } }

        public int maxCount { get { return entry.max_count; } }

        public DroneWaitingType waitingType { get { return (DroneWaitingType)entry.waiting_type; } }

        /// <summary>
        /// Returns true when fixed_in_orbit is 0 and false for any other value.
        /// </summary>
        public bool fixedInOrbit
        {
            get
            {
                if (entry.fixed_in_orbit == 0)
                {
                    return true;
                }

                return false;
            }
        }

        public float rushSpeed { get { return entry.rush_speed; } }

        public float rotationSpeed { get { return entry.rotation_speed; } }

        public DroneDirectionOrder rotationDirOrder { get { return (DroneDirectionOrder)entry.rotation_direction_order; } }

        /// <summary>
        /// Both angles stay 0 unless the constructor parsed rotation_z_angle.
        /// </summary>
        float normalZAngle = 0f;
        float transformedZAngle = 0f;
        /// <summary>
        /// Returns one of the two values parsed in the constructor; spawnHeight and spawnDistance
        /// follow the same rule.
        /// </summary>
        public float rotationZAngle(bool isTransformed)
        {
            if (isTransformed)
            {
                return transformedZAngle;
            }
            else
            {
                return normalZAngle;
            }
        }

        public DroneDirectionOrder rotationZAngleOrder
        {
            get
            {
                return (DroneDirectionOrder)entry.rotation_z_angle_order;
            }

        }

        public float connectionStrength { get { return entry.connection_strength; } }

        float normalHeight = 0f;
        float transformedHeight = 0f;
        public float spawnHeight(bool isTransformed)
        {
            if (isTransformed)
            {
                return transformedHeight;
            }
            else
            {
                return normalHeight;
            }
        }

        public float spawnRotation { get { return entry.spawn_rotation; } }

        float normalDistance = 0f;
        float transformedDistance = 0f;
        public float spawnDistance(bool isTransformed)
        {
            if (isTransformed)
            {
                return transformedDistance;
            }
            else
            {
                return normalDistance;
            }
        }

        private void checkInvariant()
        {
        }
    }
}
