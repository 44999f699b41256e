/*
 * Pairs a map's display title with its source-file directory, both held in public fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameClass
{
    /// <summary>
    /// 地图数据类
    /// </summary>
    public class MapData
    {
        // 地图标题
        public string title;

        // 地图源文件目录
        public string url;

        /// <summary>
        /// Stores both arguments unchecked, so null passes through.
        /// </summary>
        public MapData(string title, string url)
        {
            this.title = title;
            this.url = url;
        }

        ~MapData()
        {

        }
    }
}
