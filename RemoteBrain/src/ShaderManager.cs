/*
 * Keeps a lazily created shared registry of ShaderHolder objects, keyed by shader name. Callers
 * register holders with Add, look them up with FindShader, and send a new Shader and property set
 * to an existing holder through UpdateShader. Entries are dropped with Remove or Clear. Unknown
 * names fail quietly: FindShader returns null and UpdateShader does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RemoteBrain
{
    /// <summary>
    /// 着色管理器
    /// </summary>
    public class ShaderManager
    {
        /// <summary>
        /// 单例
        /// </summary>
        protected static ShaderManager mShaderManager;
        /// <summary>
        /// Builds the instance on first access and returns the same one afterwards. Because the
        /// constructor is public, other instances with their own separate dictionaries can still be
        /// made.
        /// </summary>
        public static ShaderManager instance
        {
            get
            {
                if (mShaderManager != null)
                {
                    return mShaderManager;
                }

                mShaderManager = new ShaderManager();
                return mShaderManager;
            }
        }


        /// <summary>
        /// 着色器列表
        /// </summary>
        protected Dictionary<string, ShaderHolder> mShaderHolders;


        /// <summary>
        /// 构造函数
        /// </summary>
        public ShaderManager()
        {
            mShaderHolders = new Dictionary<string, ShaderHolder>();
        }


        /// <summary>
        /// 查找着色器
        /// </summary>
        /// <param name="shaderName"></param>
        /// <returns></returns>
        public ShaderHolder FindShader(string shaderName)
        {
            ShaderHolder shaderHolder = null;
            mShaderHolders.TryGetValue(shaderName, out shaderHolder);
            return shaderHolder;
        }


        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="shaderName"></param>
        /// <param name="shaderHolder"></param>
        public virtual void Add(string shaderName, ShaderHolder shaderHolder)
        {
            // Dictionary.Add throws on a duplicate name, so a shader can be registered only once
            // until it is removed.
            mShaderHolders.Add(shaderName, shaderHolder);
        }


        /// <summary>
        /// 更新着色器
        /// </summary>
        /// <param name="shaderName"></param>
        /// <param name="shader"></param>
        /// <param name="shaderPropertys"></param>
        public void UpdateShader(string shaderName, Shader shader, ShaderHolder.ShaderProperty[] shaderPropertys)
        {
            ShaderHolder shaderHolder = null;
            if(mShaderHolders.TryGetValue(shaderName, out shaderHolder))
            {
                shaderHolder.UpdateShader(shader, shaderPropertys);
            }
        }


        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="shaderName"></param>
        public void Remove(string shaderName)
        {
            // Removing a name that is not registered does nothing, because Dictionary.Remove just
            // returns false.
            mShaderHolders.Remove(shaderName);
        }


        /// <summary>
        /// 清空数据
        /// </summary>
        public void Clear()
        {
            // Drops every holder entry but keeps the singleton itself, so later Add calls reuse
            // the same empty dictionary.
            mShaderHolders.Clear();
        }
    }
}
