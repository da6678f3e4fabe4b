/*
 * Holds a grid of quantized heights, with one byte array per layer, and converts a world position
 * into a height for a chosen layer. GetHeight mirrors x, maps x and z to grid cells using the
 * offsets and cell size, and then decodes the stored byte.
 */
using UnityEngine;

namespace Avabel
{
    public class HeightMapData
    {
        public struct HeightMapPlayer
        {
            public float offset_y;
            public float quantunization_y;
            public byte[] heights;
            public bool has_color;
            public byte[] colors;
        }

        public int version;
        public short width;
        public short height;
        public float height_up;
        public float height_down;
        public float offset_x;
        public float offset_z;
        public float quantumization_xz;
        public int layers_count;
        public HeightMapPlayer[] layers;

        public float? GetHeight(Vector3 position, int layerIndex)
        {
            // デカールは左右反転している為、一旦ポジションを反転する
            position.x *= -1;
            // The int cast truncates toward zero, so a point less than one cell before offset_x or
            // offset_z still lands in cell 0.
            int index_x = (int)((position.x - offset_x) / quantumization_xz);
            int index_z = (int)((position.z - offset_z) / quantumization_xz);

            if (index_x < 0 || index_x >= width)
            {
                return null;
            }
            if (index_z < 0 || index_z >= this.height)
            {
                return null;
            }

            float? ret = null;
            HeightMapPlayer playerData = layers[layerIndex];

            // Cells are stored row by row, at x + z * width. A byte of 0 means no height and
            // yields null. Otherwise, with byte 5, quantunization_y 0.5 and offset_y 10, the
            // result is 4 * 0.5 + 10 = 12.
            int height = playerData.heights[index_x + index_z * this.width];
            if (height != 0)
            {
                float pos_y = (height - 1) * playerData.quantunization_y + playerData.offset_y;
                ret = pos_y;
            }

            return ret;
        }
    }
}
