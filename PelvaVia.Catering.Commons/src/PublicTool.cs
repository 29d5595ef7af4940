/*
 * Holds two UI helpers. One opens the help file under the program folder with its associated
 * viewer. The other builds the default fast-food function-key grid, filled cell by cell in
 * row-major order, so each button's key code follows its position.
 */
using PelvaVia.Catering.Models.Config;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 公用工具：帮助文档、快餐功能键默认布局
    /// </summary>
    public static class PublicTool
    {
        /// <summary>
        /// 使用说明文档
        /// </summary>
        private static readonly string helpFile = AppDomain.CurrentDomain.BaseDirectory + "/Help/餐行健-品智版餐饮管理软件使用说明书.chm";

        /// <summary>
        /// 打开帮助文档
        /// </summary>
        public static void OpenDirection()
        {
            // Process.Start on a file path goes through the shell's file association, so a missing
            // file or a missing .chm handler throws here, and nothing in this method catches it.
            Process.Start(helpFile);
        }

        /// <summary>
        /// 快餐功能键的默认布局：一页 3 行 7 列，依次放内置功能键 "00"～"20"（名称由功能控件按键码取）
        /// </summary>
        public static FunctionControlConfigViewModel GetDefaultFunctionControlConfig()
        {
            FunctionControlConfigViewModel config = new FunctionControlConfigViewModel
            {
                page = 1,
                row = 3,
                col = 7,
                data = new List<FunctionControlConfigDataViewModel>()
            };
            // Example: with 7 columns, i = 9 gives row 1, col 2 and key code "09". i runs from 0
            // to 20, so 21 cells fill the single page.
            for (int i = 0; i < config.row * config.col; i++)
            {
                config.data.Add(new FunctionControlConfigDataViewModel
                {
                    background = "#6fa6bb",
                    fontSize = 18,
                    page = 1,
                    row = i / config.col,
                    col = i % config.col,
                    rowSpan = 1,
                    colSpan = 1,
                    pluginName = "functionControl",
                    command = "",
                    data = i.ToString("00"),
                    viewName = "",
                    viewName_zh = "",
                    viewName_cht = "",
                    viewName_en = "",
                    viewName_other = ""
                });
            }
            return config;
        }
    }
}
