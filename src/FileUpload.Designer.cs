namespace MideVan.ActiveX.FileUpload
{
    partial class FileUpload
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.pbPercent = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();

            //
            // pbPercent
            //

            this.pbPercent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbPercent.Location = new System.Drawing.Point(0, 0);
            this.pbPercent.Name = "pbPercent";
            this.pbPercent.Size = new System.Drawing.Size(400, 20);
            this.pbPercent.TabIndex = 0;

            //
            // FileUpload
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbPercent);
            this.Name = "FileUpload";
            this.Size = new System.Drawing.Size(400, 20);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ProgressBar pbPercent;
    }
}
