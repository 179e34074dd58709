using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using RestSharp;

namespace QQMusicAnalytical
{
    public class Home : Form
    {
        private TextBox namess;
        private Button button1;
        private DataGridView dataGridView1;
        private Button down;
        private Label label3;
        private LinkLabel linkLabel1;
        private DataGridViewTextBoxColumn name;
        private DataGridViewTextBoxColumn singer;
        private DataGridViewTextBoxColumn album;
        private DataGridViewTextBoxColumn HD;
        private DataGridViewTextBoxColumn MP3;
        private DataGridViewTextBoxColumn FALC;
        private IContainer components = null;

        public Home()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string strName = namess.Text;
            //配置本地请求对象
            var client = new RestClient(Environment.GetEnvironmentVariable("SOSO_URL") ?? "https://y.musicparse.example/qqmusic/soso");
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "d6fcd702-5974-359c-9968-789e132ebf58");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("origin", "52QQMusicAnalytical_0.1");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The body is built by hand as multipart text, so its boundary must match the one in
            // the content-type header above.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"name\"\r\n\r\n" + strName + "\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--", ParameterType.RequestBody);
            // 获取json数据
            IRestResponse response = client.Execute(request);
            // Any reply that is not a JSON array ends up as an empty table, because ToDataTableTwo
            // swallows every exception.
            string strJson = response.Content;
            
            // 转为数据
            DataTable dt = ToDataTableTwo(strJson);

            // 把源添加到DataGridView
            dataGridView1.DataSource = dt;

        }

        private void Home_Load(object sender, EventArgs e)
        {
        }


        /// <summary> 
        /// JSON格式Arraylist转为DataTable
        /// </summary> 
        /// <param name="json">JSON文本</param> 
        /// <returns>数据集(表)</returns>
        public static DataTable ToDataTableTwo(string json)
        {

            DataTable dt = new DataTable();  //实例化 

            try

            {

                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();

                // Int32.MaxValue lifts the serializer's default length limit so that long result
                // lists still parse.
                jsonSerializer.MaxJsonLength = Int32.MaxValue; //取得最大数值 

                ArrayList list = jsonSerializer.Deserialize<ArrayList>(json);

                if (list.Count > 0)

                {

                    foreach (Dictionary<string, object> drc in list)

                    {

                        // An empty object ends the whole conversion. Earlier rows are kept and
                        // later ones are dropped.
                        if (drc.Keys.Count == 0)

                            return dt;

                        DataRow dr;
                        foreach (string key in drc.Keys)

                        {
                            // A column's type is fixed by the first row that has the key, and a
                            // null gives object. If "id":1 comes first, the column is Int32, and a
                            // later "id":"x" throws. The rows built so far are then returned.
                            if (!dt.Columns.Contains(key))
                                dt.Columns.Add(key, drc[key] == null ? typeof(object) : drc[key].GetType()); 
                        } 
                        dr = dt.NewRow(); 
                        foreach (string key in drc.Keys)
                        {
                            dr[key] = drc[key] ?? DBNull.Value;
                        } 
                        dt.Rows.Add(dr); //循环添加行到DataTable中 
                    } 
                }
            }
            catch
            {
            }
            return dt;

        }

        private void down_Click(object sender, EventArgs e)
        {
            string copy_data = "";  // 创建一个变量表示复制的真实下载链接内容
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                if (dataGridView1.Rows[i].Selected)
                {
                    // 获取复制的真实下载链接
                    string link = dataGridView1.Rows[i].Cells[4].Value.ToString();
                    copy_data = copy_data + link + "\n";
                }
            }
            // 复制到剪切板
            Clipboard.SetDataObject(copy_data);
            MessageBox.Show("Ctrl+V 粘贴真实地址", "复制成功");
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // 显示使用教程
            MessageBox.Show("1. 输入歌名，点击 搜索\n2. 在列表中选中歌曲\n3. 点击 一键复制\n4. Ctrl+V 粘贴真实地址", "使用教程");
        }

        private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Home));
            this.namess = new TextBox();
            this.button1 = new Button();
            this.dataGridView1 = new DataGridView();
            this.name = new DataGridViewTextBoxColumn();
            this.singer = new DataGridViewTextBoxColumn();
            this.album = new DataGridViewTextBoxColumn();
            this.HD = new DataGridViewTextBoxColumn();
            this.MP3 = new DataGridViewTextBoxColumn();
            this.FALC = new DataGridViewTextBoxColumn();
            this.down = new Button();
            this.label3 = new Label();
            this.linkLabel1 = new LinkLabel();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // namess
            // 
            this.namess.Location = new Point(12, 12);
            this.namess.Name = "namess";
            this.namess.Size = new Size(248, 25);
            this.namess.TabIndex = 3;
            this.namess.Text = "伟大的渺小";
            // 
            // button1
            // 
            this.button1.Location = new Point(283, 4);
            this.button1.Name = "button1";
            this.button1.Size = new Size(96, 36);
            this.button1.TabIndex = 2;
            this.button1.Text = "搜索";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.Raised;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.name,
            this.singer,
            this.album,
            this.HD,
            this.MP3,
            this.FALC});
            this.dataGridView1.Location = new Point(12, 55);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 27;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(601, 663);
            this.dataGridView1.TabIndex = 4;
            // 
            // name
            // 
            this.name.DataPropertyName = "name";
            this.name.Frozen = true;
            this.name.HeaderText = "歌名";
            this.name.MinimumWidth = 100;
            this.name.Name = "name";
            this.name.ReadOnly = true;
            // 
            // singer
            // 
            this.singer.DataPropertyName = "singer";
            this.singer.FillWeight = 120F;
            this.singer.Frozen = true;
            this.singer.HeaderText = "歌手";
            this.singer.MinimumWidth = 120;
            this.singer.Name = "singer";
            this.singer.ReadOnly = true;
            this.singer.Width = 120;
            // 
            // album
            // 
            this.album.DataPropertyName = "album";
            this.album.FillWeight = 200F;
            this.album.Frozen = true;
            this.album.HeaderText = "专辑";
            this.album.MinimumWidth = 200;
            this.album.Name = "album";
            this.album.ReadOnly = true;
            this.album.Width = 200;
            // 
            // HD
            // 
            this.HD.DataPropertyName = "HD";
            this.HD.Frozen = true;
            this.HD.HeaderText = "HD";
            this.HD.Name = "HD";
            this.HD.ReadOnly = true;
            this.HD.Visible = false;
            // 
            // MP3
            // 
            this.MP3.DataPropertyName = "MP3";
            this.MP3.Frozen = true;
            this.MP3.HeaderText = "MP3";
            this.MP3.Name = "MP3";
            this.MP3.ReadOnly = true;
            this.MP3.Visible = false;
            // 
            // FALC
            // 
            this.FALC.DataPropertyName = "FALC";
            this.FALC.Frozen = true;
            this.FALC.HeaderText = "FALC";
            this.FALC.Name = "FALC";
            this.FALC.ReadOnly = true;
            this.FALC.Visible = false;
            // 
            // down
            // 
            this.down.Location = new Point(399, 4);
            this.down.Name = "down";
            this.down.Size = new Size(96, 36);
            this.down.TabIndex = 5;
            this.down.Text = "一键复制";
            this.down.UseVisualStyleBackColor = true;
            this.down.Click += new EventHandler(this.down_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(25, 727);
            this.label3.Name = "label3";
            this.label3.Size = new Size(210, 15);
            this.label3.TabIndex = 8;
            this.label3.Text = "本程序仅供个人学习研究使用.";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel1.Location = new Point(301, 727);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(298, 15);
            this.linkLabel1.TabIndex = 9;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "点击查看使用教程            作者：selvavik";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // Home
            // 
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(623, 751);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.down);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.namess);
            this.Controls.Add(this.button1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Home";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "QQMusic无损解析批量小工具1.0|selvavik";
            this.Load += new EventHandler(this.Home_Load);
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
