/*
 * Builds a fixed catalog of five ready-made form templates (leave, assignment, official letter,
 * prepayment, purchase) and looks them up by key. Each factory method declares the form's fields
 * and a list of layout blocks. It then passes both to Starter, which numbers the fields, wraps the
 * blocks in a page-level layout document and serializes that layout to JSON. The small helpers
 * below Starter (Field, Rich, Text, Value, LayoutTable and the others) only build DTO instances
 * and share no state. The whole catalog is built once, when the static list is initialized, and
 * every lookup reads from that list.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public sealed class TemplateStarterCatalog : ITemplateStarterCatalog
{
    /// <summary>
    /// Web defaults give camelCase property names in the layout JSON, and WhenWritingNull drops
    /// every unset optional property, such as a null Style or a null MinimumHeightPt, instead of
    /// writing it as null.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// Built once during static initialization. This order is the order GetAll returns, and the
    /// five keys are distinct, so GetByKey finds at most one match.
    /// </summary>
    private static readonly IReadOnlyList<TemplateStarterDefinitionDto> Starters =
    [
        CreateLeaveStarter(),
        CreateAssignmentStarter(),
        CreateOfficialStarter(),
        CreatePrepaymentStarter(),
        CreatePurchaseStarter()
    ];

    /// <summary>
    /// Returns the shared static list itself on every call, so all callers see the same DTO
    /// instances.
    /// </summary>
    public IReadOnlyList<TemplateStarterDefinitionDto> GetAll() => Starters;

    /// <summary>
    /// Matching is ordinal and ignores case, so "Leave" or "LEAVE" finds the leave starter. An
    /// unknown key returns null, and so does a null key, because string.Equals with a null argument
    /// is false for every entry.
    /// </summary>
    public TemplateStarterDefinitionDto? GetByKey(string key) =>
        Starters.FirstOrDefault(x => x.Key.Equals(key, StringComparison.OrdinalIgnoreCase));

    private static TemplateStarterDefinitionDto CreateLeaveStarter()
    {
        // Personel and birim pass a data-source path, so Field marks them as system values. The
        // with expression copies the choice field and attaches its three options in display order
        // 1 to 3. Aciklama is the only optional field.
        return CreateSimpleStarter(
            "leave",
            "İzin Talep Formu",
            "Personel",
            "İZİN TALEP FORMU",
            [
                Field("personel", "Personel Adı Soyadı", FormFieldType.User, true, "currentActor.fullName"),
                Field("birim", "Birim", FormFieldType.Department, true, "currentActor.department.name"),
                Field("baslangic", "İzin Başlangıç Tarihi", FormFieldType.Date),
                Field("bitis", "İzin Bitiş Tarihi", FormFieldType.Date),
                Field("izin_turu", "İzin Türü", FormFieldType.SingleChoice) with
                {
                    Options =
                    [
                        new EditableFormTemplateFieldOptionDto("yillik", "Yıllık İzin", 1),
                        new EditableFormTemplateFieldOptionDto("mazeret", "Mazeret İzni", 2),
                        new EditableFormTemplateFieldOptionDto("ucretsiz", "Ücretsiz İzin", 3)
                    ]
                },
                Field("aciklama", "Açıklama", FormFieldType.LongText, false)
            ]);
    }

    private static TemplateStarterDefinitionDto CreateAssignmentStarter()
    {
        // Every field here uses Field's defaults apart from its type: required, user input and no
        // data source.
        return CreateSimpleStarter(
            "assignment",
            "Görevlendirme Formu",
            "Personel",
            "GÖREVLENDİRME FORMU",
            [
                Field("personel", "Görevlendirilen Personel", FormFieldType.User),
                Field("birim", "Görev Birimi", FormFieldType.Department),
                Field("baslangic", "Başlangıç Tarihi", FormFieldType.Date),
                Field("bitis", "Bitiş Tarihi", FormFieldType.Date),
                Field("aciklama", "Görev Açıklaması", FormFieldType.LongText)
            ]);
    }

    private static TemplateStarterDefinitionDto CreateOfficialStarter()
    {
        // The first three fields are bound to document.* paths and become system values. Muhatap
        // and icerik stay as user input.
        return CreateSimpleStarter(
            "official",
            "Üst Yazı",
            "Resmî Yazışmalar",
            "T.C. RESMÎ YAZI",
            [
                Field("evrak_no", "Evrak Numarası", FormFieldType.Text, true, "document.number"),
                Field("evrak_tarihi", "Evrak Tarihi", FormFieldType.Date, true, "document.date"),
                Field("konu", "Konu", FormFieldType.Text, true, "document.subject"),
                Field("muhatap", "Muhatap", FormFieldType.Text),
                Field("icerik", "Belge İçeriği", FormFieldType.LongText)
            ]);
    }

    /// <summary>
    /// Produces a fixed layout: a centered 16 pt bold title, then one labelField block per field in
    /// list order, then a single signature group with one "İmza" item. Block ids come from field
    /// keys, so a field "baslangic" yields "field_baslangic". Two fields with the same key would
    /// produce duplicate block ids.
    /// </summary>
    private static TemplateStarterDefinitionDto CreateSimpleStarter(
        string key,
        string name,
        string category,
        string title,
        List<EditableFormTemplateFieldDto> fields)
    {
        List<TemplateLayoutBlockDto> blocks =
        [
            Rich("title", [Text(title, true, size: 16)], Align("center", after: 18)),
            .. fields.Select(field => new TemplateLayoutBlockDto
            {
                Id = $"field_{field.Key}",
                Type = "labelField",
                Label = field.Label,
                FieldKey = field.Key
            }),
            new()
            {
                Id = "signature",
                Type = "signatureGroup",
                Items = [new TemplateSignatureItemDto { Id = "signer", Label = "İmza" }]
            }
        ];

        // The description is the name with a fixed suffix, for example "Üst Yazı hazır
        // başlangıcı.".
        return Starter(key, name, $"{name} hazır başlangıcı.", category, fields, blocks);
    }

    private static TemplateStarterDefinitionDto CreatePrepaymentStarter()
    {
        // Fields with no type argument default to required Text input. Odeme_tutari is Currency,
        // so Field gives it the two-decimal TL formatting.
        List<EditableFormTemplateFieldDto> fields =
        [
            Field("kimden", "From / Kimden"),
            Field("kime", "To / Kime"),
            Field("tarih", "Date / Tarih", FormFieldType.Date),
            Field("konu", "Subject / Konu"),
            Field("butce_kodu", "Budget Code / Bütçe Kodu"),
            Field("sozlesme_tarihi", "Sözleşme Tarihi", FormFieldType.Date),
            Field("danisman", "Danışmanın İsmi"),
            Field("faaliyet", "Faaliyet"),
            Field("odeme_tutari", "Ödeme Tutarı", FormFieldType.Currency),
            Field("yaziyla_tutar", "Yazıyla Tutar"),
            Field("odeme_amaci", "Ödeme Amacı"),
            Field("banka", "Banka İsmi"),
            Field("iban", "IBAN"),
            Field("teklif_eden", "Proposer / Teklif Eden", FormFieldType.User),
            Field("tetkik_eden", "Reviewer / Tetkik Eden", FormFieldType.User),
            Field("onaylayan", "Approved By / Onaylayan", FormFieldType.User),
            Field("onay_tarihi", "Onay Tarihi", FormFieldType.Date)
        ];

        // Each (label, fieldKey) pair becomes a two-cell row with a 16 pt minimum height, and the
        // index keeps the ids unique. For example, index 2 gives row meta_2, a bold label cell
        // meta_label_2 showing "Date / Tarih" and a value cell meta_value_2 bound to "tarih". Each
        // key used here is also declared in fields above.
        var metadataRows = new[]
        {
            ("From / Kimden", "kimden"),
            ("To / Kime", "kime"),
            ("Date / Tarih", "tarih"),
            ("Subject / Konu", "konu"),
            ("Budget Code / Bütçe Kodu", "butce_kodu")
        }.Select((item, index) => LayoutRow($"meta_{index}", minimumHeight: 16,
            LayoutCell($"meta_label_{index}", [Paragraph([Text(item.Item1, true)])]),
            LayoutCell($"meta_value_{index}", [Paragraph([Value(item.Item2, "……………………")])]))).ToList();

        // Blocks appear in page order: the organization heading, the title, the 38/62 percent
        // metadata table, a 28 pt spacer, the Turkish and English paragraphs, the bank details,
        // the proposer and reviewer signatures, a divider and the approval block. The two
        // paragraphs reuse the same field keys in different orders, so one entered value appears
        // in both languages. The Turkish paragraph uses 11 pt text and the English one 9 pt.
        var blocks = new List<TemplateLayoutBlockDto>
        {
            Rich("organization",
                [Text("LINDEN CIVIC FOUNDATION (LCF)", true, size: 16)],
                Align("center", after: 10)),
            Rich("title",
                [Text("PREPAYMENT CONFIRMATION FORM /", true, size: 14),
                 Text("ÖN ÖDEME ONAY FORMU", true, italic: true, size: 14)],
                Align("center", after: 34)),
            LayoutTable("metadata", [38m, 62m], metadataRows),
            Spacer("space_1", 28),
            Rich("turkish_text",
                [Value("danisman", "………………"),
                 Text(" LCF yıllık aktivite planı kapsamında ", italic: true),
                 Value("sozlesme_tarihi", "………………"),
                 Text(" tarihinde imzalanmış bulunan Danışmanlık Hizmet Alım Sözleşmesi kapsamında dernek ", italic: true),
                 Value("faaliyet", "………………"),
                 Text(" faaliyetleri kapsamında Net ", italic: true),
                 Value("odeme_tutari", "………………"),
                 Text(" ("),
                 Value("yaziyla_tutar", "………………"),
                 Text(" Türk Lirası) ön ödemenin aşağıda belirtilen hesaba gönderilmesini bilgilerinize sunarım.", italic: true)],
                Align("left", after: 22, size: 11)),
            Rich("english_text",
                [Text("Within the scope of the Consultancy Service Procurement Agreement signed on "),
                 Value("sozlesme_tarihi", "…………"),
                 Text(" with "),
                 Value("danisman", "…………"),
                 Text(" under the annual activity plan of LCF, I hereby inform you to transfer the advance payment of "),
                 Value("odeme_tutari", "…………"),
                 Text(" ("),
                 Value("yaziyla_tutar", "…………"),
                 Text(" Turkish Liras) to the account specified below for the association's "),
                 Value("odeme_amaci", "…………"),
                 Text(".")],
                Align("left", after: 24, size: 9)),
            Rich("bank_title",
                [Text("Bank Account Details / ", true), Text("Banka Hesap Bilgileri", true, true)],
                Align("left", after: 12)),
            Rich("bank",
                [Value("banka", "………………………………"), Text("\nName of Bank / ", true), Text("Banka İsmi", true, true)],
                Align("left", after: 10)),
            Rich("iban",
                [Value("iban", "………………………………"), Text("\nIBAN", true)],
                Align("left", after: 10)),
            new()
            {
                Id = "proposer_reviewer",
                Type = "signatureGroup",
                Items =
                [
                    new TemplateSignatureItemDto { Id = "proposer", Label = "Proposer / Teklif Eden", NameFieldKey = "teklif_eden", Alignment = "left" },
                    new TemplateSignatureItemDto { Id = "reviewer", Label = "Reviewer / Tetkik Eden", NameFieldKey = "tetkik_eden", Alignment = "left" }
                ]
            },
            Divider("approval_divider"),
            new()
            {
                Id = "approval",
                Type = "signatureGroup",
                Items =
                [
                    new TemplateSignatureItemDto
                    {
                        // Only this item sets a DateFieldKey, which links the approval date field
                        // onay_tarihi to the approver's signature.
                        Id = "approver",
                        Label = "APPROVED BY / ONAYLAYAN",
                        NameFieldKey = "onaylayan",
                        DateFieldKey = "onay_tarihi",
                        Alignment = "left"
                    }
                ]
            }
        };

        // Unlike CreateSimpleStarter, this passes an explicit description and the category
        // "Finans".
        return Starter("prepayment", "Ön Ödeme Onay Formu", "İki dilli ön ödeme onay formu.",
            "Finans", fields, blocks);
    }

    private static TemplateStarterDefinitionDto CreatePurchaseStarter()
    {
        // Aciklamalar is the only optional field. Butce_tutar is Currency and gets the TL
        // formatting from Field.
        List<EditableFormTemplateFieldDto> fields =
        [
            Field("talep_eden", "Talep Edenin Adı Soyadı", FormFieldType.User),
            Field("unvan_gorev", "Unvanı-Görevi"),
            Field("urun_hizmet", "Talep Edilen Ürün-Hizmet"),
            Field("butce_tutar", "Bütçe Kalemi ve Satınalım Tutarı", FormFieldType.Currency),
            Field("satinalma_tarihi", "Öngörülen Satınalma Tarihi", FormFieldType.Date),
            Field("urun_detayi", "Ürün-Hizmet İçeriği", FormFieldType.LongText),
            Field("gerekce", "Satın Alma Gerekçesi", FormFieldType.LongText),
            Field("aciklamalar", "Diğer Açıklamalar", FormFieldType.LongText, false),
            Field("tetkik_eden", "Reviewer / Tetkik Eden", FormFieldType.User),
            Field("onaylayan", "Approver / Onaylayan", FormFieldType.User),
            Field("onay_tarihi", "Onay Tarihi", FormFieldType.Date)
        ];

        // The 19 is the row's minimum height in points, passed positionally. Each value cell puts
        // a bold ": " before the field segment, so index 0 shows the requester label, then ": "
        // and then the talep_eden value or dots.
        var requestRows = new[]
        {
            ("Name and Surname of the Requester / Talep Edenin Adı Soyadı", "talep_eden"),
            ("Title-Position / Unvanı-Görevi", "unvan_gorev"),
            ("Requested Product-Service / Talep Edilen Ürün-Hizmet", "urun_hizmet"),
            ("Budget Item and Amount of Purchase / Bütçe Kalemi ve Satınalım Tutarı", "butce_tutar"),
            ("Planned Purchase Date / Öngörülen Satınalma Tarihi", "satinalma_tarihi")
        }.Select((item, index) => LayoutRow($"purchase_meta_{index}", 19,
            LayoutCell($"purchase_label_{index}", [Paragraph([Text(item.Item1, true)])]),
            LayoutCell($"purchase_value_{index}", [Paragraph([Text(": ", true), Value(item.Item2, "……………………")])]))).ToList();

        // Each long-text field gets its own bordered single-cell row. The minimum heights grow
        // from 42 to 68 to 90 pt to leave more writing space further down the form.
        var longRows = new List<TemplateLayoutRowDto>
        {
            BoxedRow("details", "Product-Service Details (Name, specifications, quantity) / Ürün-Hizmet İçeriği (Adı, özellikleri, miktarı)", "urun_detayi", 42),
            BoxedRow("reason", "Reason for Purchasing the Product-Service, Relation to the Annual Program / Ürün-Hizmetin Satın Alma Gerekçesi, Yıllık Program ile İlişkisi", "gerekce", 68),
            BoxedRow("remarks", "Other Remarks / Diğer Açıklamalar", "aciklamalar", 90)
        };

        // Blocks appear in this order: heading, title, the 44/56 percent metadata table, an 8 pt
        // spacer, the single-column details table, a 12 pt spacer, the requester and reviewer
        // signatures, a 14 pt spacer and the approval signature with its date field.
        var blocks = new List<TemplateLayoutBlockDto>
        {
            Rich("organization",
                [Text("LINDEN CIVIC FOUNDATION (LCF)", true, size: 12)],
                Align("center", after: 6)),
            Rich("title",
                [Text("PURCHASE REQUEST FORM / ", true, size: 12),
                 Text("SATINALMA TALEP FORMU", true, italic: true, size: 12)],
                Align("center", after: 20)),
            LayoutTable("purchase_metadata", [44m, 56m], requestRows),
            Spacer("purchase_space", 8),
            LayoutTable("purchase_details", [100m], longRows),
            Spacer("signature_space", 12),
            new()
            {
                Id = "request_signatures",
                Type = "signatureGroup",
                Items =
                [
                    new TemplateSignatureItemDto { Id = "requester", Label = "Requisitioner / Talep Eden", NameFieldKey = "talep_eden" },
                    new TemplateSignatureItemDto { Id = "reviewer", Label = "Reviewer / Tetkik Eden", NameFieldKey = "tetkik_eden" }
                ]
            },
            Spacer("approval_space", 14),
            new()
            {
                Id = "approval",
                Type = "signatureGroup",
                Items =
                [
                    new TemplateSignatureItemDto { Id = "approver", Label = "APPROVER / ONAYLAYAN", NameFieldKey = "onaylayan", DateFieldKey = "onay_tarihi" }
                ]
            }
        };

        // The key "purchase" is what GetByKey matches, in any letter case.
        return Starter("purchase", "Satın Alma Talep Formu", "İki dilli satın alma talep formu.",
            "Satın Alma", fields, blocks);
    }

    /// <summary>
    /// Builds a one-cell row whose cell has borders on all four sides, top-aligned content and 4 pt
    /// padding. The cell holds a bold label paragraph followed by the field paragraph. The label
    /// gets a colon appended, so "Other Remarks / Diğer Açıklamalar" becomes "Other Remarks / Diğer
    /// Açıklamalar:". The field paragraph has an empty EmptyText and 4 pt of space before it.
    /// </summary>
    private static TemplateLayoutRowDto BoxedRow(string id, string label, string fieldKey, decimal height) =>
        new()
        {
            Id = id,
            MinimumHeightPt = height,
            Cells =
            [
                new TemplateLayoutCellDto
                {
                    // The cell id is derived from the row id, so row "details" gets cell
                    // "details_cell".
                    Id = $"{id}_cell",
                    Borders = AllBorders(),
                    VerticalAlignment = "top",
                    PaddingPt = 4,
                    Paragraphs =
                    [
                        Paragraph([Text($"{label}:", true)]),
                        Paragraph([Value(fieldKey, "")], Align("left", before: 4))
                    ]
                }
            ]
        };

    /// <summary>
    /// Every starter goes through this method. It renumbers the fields and wraps the blocks in a
    /// schema-2 layout with 25 mm margins on all sides and a Calibri 11 pt, single-spaced default
    /// style. The layout is then serialized with JsonOptions, so the definition carries JSON text
    /// rather than the layout object.
    /// </summary>
    private static TemplateStarterDefinitionDto Starter(
        string key,
        string name,
        string description,
        string category,
        List<EditableFormTemplateFieldDto> fields,
        List<TemplateLayoutBlockDto> blocks)
    {
        // These values set the document-wide default style. Blocks without their own size, such as
        // most of the simple starters' content, use 11 pt.
        const decimal documentFontSize = 11m;
        const decimal documentLineSpacing = 1m;
        // Sort order comes only from list position and replaces whatever Field set: the 17
        // prepayment fields become 1 to 17 in declaration order. The with expression copies each
        // record and ToList creates a new list, so the caller's list is left unchanged.
        fields = fields.Select((field, index) => field with { SortOrder = index + 1 }).ToList();

        var layout = new TemplateLayoutDocumentDto
        {
            SchemaVersion = 2,
            Page = new TemplatePageSettingsDto
            {
                MarginTopMm = 25,
                MarginRightMm = 25,
                MarginBottomMm = 25,
                MarginLeftMm = 25
            },
            DefaultStyle = new TemplateTextStyleDto
            {
                FontFamily = "Calibri",
                FontSizePt = documentFontSize,
                LineSpacing = documentLineSpacing
            },
            Blocks = blocks
        };

        // Every catalog entry is of kind BlockLayout.
        return new TemplateStarterDefinitionDto(
            key,
            name,
            description,
            category,
            FormTemplateKind.BlockLayout,
            JsonSerializer.Serialize(layout, JsonOptions),
            fields);
    }

    /// <summary>
    /// The defaults make a field required Text input. A non-blank dataSource switches it to
    /// SystemValue and stores the path. A null, empty or whitespace dataSource keeps it as
    /// UserInput. Only Currency fields get FormattingJson, and it is always two decimals in TL.
    /// </summary>
    private static EditableFormTemplateFieldDto Field(
        string key,
        string label,
        FormFieldType type = FormFieldType.Text,
        bool required = true,
        string? dataSource = null) =>
        new(key, label, type, required)
        {
            ValueMode = string.IsNullOrWhiteSpace(dataSource)
                ? FormFieldValueMode.UserInput
                : FormFieldValueMode.SystemValue,
            DataSourcePath = dataSource,
            FormattingJson = type == FormFieldType.Currency ? "{\"decimals\":2,\"currency\":\"TL\"}" : null
        };

    /// <summary>
    /// A null style is left out of the serialized JSON rather than written as null.
    /// </summary>
    private static TemplateLayoutBlockDto Rich(
        string id,
        List<TemplateInlineSegmentDto> segments,
        TemplateTextStyleDto? style = null) =>
        new()
        {
            Id = id,
            Type = "richText",
            Segments = segments,
            Style = style
        };

    /// <summary>
    /// Height is in points. The spacers here range from 8 to 28.
    /// </summary>
    private static TemplateLayoutBlockDto Spacer(string id, decimal height) =>
        new()
        {
            Id = id,
            Type = "spacer",
            HeightPt = height
        };

    /// <summary>
    /// Divider spacing is fixed at 4 pt before and 6 pt after for every caller.
    /// </summary>
    private static TemplateLayoutBlockDto Divider(string id) =>
        new()
        {
            Id = id,
            Type = "divider",
            Style = new TemplateTextStyleDto { SpaceBeforePt = 4, SpaceAfterPt = 6 }
        };

    /// <summary>
    /// One column is created per width, with an index-based id. For example, "metadata" with [38,
    /// 62] gives metadata_col_0 at 38 percent and metadata_col_1 at 62 percent. Every call in this
    /// class passes widths that add up to 100.
    /// </summary>
    private static TemplateLayoutBlockDto LayoutTable(string id, decimal[] widths, List<TemplateLayoutRowDto> rows) =>
        new()
        {
            Id = id,
            Type = "layoutTable",
            Columns = widths.Select((width, index) => new TemplateLayoutColumnDto
            {
                Id = $"{id}_col_{index}",
                WidthPercent = width
            }).ToList(),
            Rows = rows
        };

    /// <summary>
    /// Cells are passed as params and copied into a new list. A null minimum height is omitted from
    /// the JSON.
    /// </summary>
    private static TemplateLayoutRowDto LayoutRow(
        string id,
        decimal? minimumHeight,
        params TemplateLayoutCellDto[] cells) =>
        new()
        {
            Id = id,
            MinimumHeightPt = minimumHeight,
            Cells = cells.ToList()
        };

    /// <summary>
    /// A cell has only an id and paragraphs. Borders and padding are set directly by BoxedRow.
    /// </summary>
    private static TemplateLayoutCellDto LayoutCell(string id, List<TemplateRichParagraphDto> paragraphs) =>
        new()
        {
            Id = id,
            Paragraphs = paragraphs
        };

    /// <summary>
    /// Style is optional. Only BoxedRow's value paragraph passes one here.
    /// </summary>
    private static TemplateRichParagraphDto Paragraph(
        List<TemplateInlineSegmentDto> segments,
        TemplateTextStyleDto? style = null) =>
        new()
        {
            Segments = segments,
            Style = style
        };

    /// <summary>
    /// Arguments are positional, so Text("Banka İsmi", true, true) means bold and italic. A Style
    /// object is always created, so even plain text serializes with a style object whose unset
    /// properties are dropped.
    /// </summary>
    private static TemplateInlineSegmentDto Text(
        string text,
        bool? bold = null,
        bool? italic = null,
        decimal? size = null) =>
        new()
        {
            Kind = "text",
            Text = text,
            Style = new TemplateTextStyleDto
            {
                Bold = bold,
                Italic = italic,
                FontSizePt = size
            }
        };

    /// <summary>
    /// Produces a field-kind segment that refers to a field by key. EmptyText holds the placeholder
    /// dots, or an empty string in BoxedRow.
    /// </summary>
    private static TemplateInlineSegmentDto Value(string fieldKey, string emptyText) =>
        new()
        {
            Kind = "field",
            FieldKey = fieldKey,
            EmptyText = emptyText
        };

    /// <summary>
    /// Only alignment is required. Unset spacing and size stay null and are omitted from the JSON.
    /// </summary>
    private static TemplateTextStyleDto Align(
        string alignment,
        decimal? before = null,
        decimal? after = null,
        decimal? size = null) =>
        new()
        {
            Alignment = alignment,
            SpaceBeforePt = before,
            SpaceAfterPt = after,
            FontSizePt = size
        };

    /// <summary>
    /// Sets all four sides to "single". BoxedRow is the only caller.
    /// </summary>
    private static TemplateCellBordersDto AllBorders() =>
        new()
        {
            Top = "single",
            Right = "single",
            Bottom = "single",
            Left = "single"
        };
}
