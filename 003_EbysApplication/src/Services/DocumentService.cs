/*
 * Reads documents as DTOs, runs filtered searches, and decides whether a user may view a document.
 * SearchAsync loads either every document or one owner's documents, then narrows that list in
 * memory. It applies active-position and archive-grant rules first, then the query's field, date,
 * SDP, text and criterion filters, and finally maps the results newest first. CanViewDocumentAsync
 * uses the same active-position and archive-grant rules, then accepts the first matching ground:
 * view-all permission, creatorship, signatory, route, signature or distribution. Both methods read
 * the current actor from the user actor service, and if that call throws InvalidOperationException
 * they run without a position.
 */
using System.Linq.Expressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services
{
    public partial class DocumentService(
        IUnitOfWork uow,
        IUserActorService userActorService,
        IAuditService auditService,
        IEsignService esignService = null,
        IDocumentNumberService documentNumberService = null,
        IActivePositionService activePositionService = null) : IDocumentService
    {
        /// <summary>
        /// The last three dependencies are optional constructor parameters and may be null;
        /// archive-grant checks below run only when _activePositionService is set.
        /// </summary>
        private readonly IUnitOfWork _uow = uow;
        private readonly IAuditService _auditService = auditService;
        private readonly IUserActorService _userActorService = userActorService;
        private readonly IEsignService _esignService = esignService;
        private readonly IDocumentNumberService _documentNumberService = documentNumberService;
        private readonly IActivePositionService _activePositionService = activePositionService;

        public async Task<DocumentDto> GetByIdAsync(Guid id)
        {
            var doc = await _uow.Documents.GetByIdAsync(id);
            return doc == null ? null : await MapToDto(doc);
        }

        public async Task<DocumentDto> GetByVerificationCodeAsync(string verificationCode)
        {
            // Blank or whitespace codes return null without a database query.
            if (string.IsNullOrWhiteSpace(verificationCode))
            {
                return null;
            }

            var doc = await _uow.Documents.FirstOrDefaultAsync(d => d.VerificationCode == verificationCode);
            return doc == null ? null : await MapToDto(doc);
        }

        public async Task<IEnumerable<DocumentDto>> GetByOwnerAsync(Guid ownerUserId)
        {
            // Passes a fresh query object, so the position, archive and ordering rules of
            // SearchAsync still apply to the owner listing.
            return await SearchAsync(ownerUserId, new DocumentSearchQueryDto());
        }

        public async Task<IEnumerable<DocumentDto>> SearchAsync(Guid ownerUserId, DocumentSearchQueryDto query)
        {
            // IncludeAll loads every document; otherwise only the owner's documents are loaded.
            // Every later filter works on this in-memory list.
            var docs = query.IncludeAll
                ? (await _uow.Documents.GetAllAsync()).ToList()
                : (await _uow.Documents.FindAsync(d => d.OwnerUserId == ownerUserId)).ToList();

            try
            {
                // If resolving the current actor throws InvalidOperationException, the position
                // and archive filtering in this block is skipped and the search continues with the
                // loaded list.
                var context = await _userActorService.GetCurrentAsync();
                // Position rules apply only when the searcher is the owner being queried and has
                // an active position.
                if (context.EffectiveUserId == ownerUserId && context.ActiveUserPositionId.HasValue)
                {
                    if (!query.IncludeAll)
                    {
                        // Documents with no owner position stay visible in every position; the
                        // rest must belong to the active one.
                        docs = docs.Where(x => !x.OwnerUserPositionId.HasValue
                            || x.OwnerUserPositionId == context.ActiveUserPositionId).ToList();
                    }

                    if (_activePositionService != null)
                    {
                        var grants = await _activePositionService.GetResourceGrantsAsync(
                            context.ActiveUserPositionId.Value);

                        if (grants.ArchiveAccessMode == PositionResourceAccessMode.Restricted)
                        {
                            // Under restricted archive access, non-archived documents are kept,
                            // and archived ones are kept only if their location is in the granted
                            // list; archived documents without a location are dropped.
                            docs = docs.Where(x => x.Status != DocumentStatus.Archived
                                || (x.ArchiveLocationId.HasValue && grants.ArchiveLocationIds.Contains(x.ArchiveLocationId.Value))).ToList();
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }

            if (query.FolderId.HasValue)
            {
                docs = docs.Where(x => x.FolderId == query.FolderId).ToList();
            }

            // Comparing with true means both null and false leave the list unchanged.
            if (query.PublishedOnly == true)
            {
                docs = docs.Where(x => x.IsPublished).ToList();
            }

            if (query.DocumentType.HasValue)
            {
                docs = docs.Where(x => x.DocumentType == query.DocumentType.Value).ToList();
            }

            if (query.Priority.HasValue)
            {
                docs = docs.Where(x => x.Priority == query.Priority.Value).ToList();
            }

            if (query.ArchivedOnly.HasValue)
            {
                // Three states: true keeps only archived documents, false removes them, and null
                // applies no filter.
                docs = query.ArchivedOnly.Value
                    ? docs.Where(x => x.Status == DocumentStatus.Archived).ToList()
                    : docs.Where(x => x.Status != DocumentStatus.Archived).ToList();
            }

            if (query.CompletedOnly.HasValue)
            {
                // Uses the same three-state rule, with completion defined by IsCompletedStatus.
                docs = query.CompletedOnly.Value
                    ? docs.Where(x => IsCompletedStatus(x.Status)).ToList()
                    : docs.Where(x => !IsCompletedStatus(x.Status)).ToList();
            }

            if (query.LastActionFrom.HasValue)
            {
                // The last action time is UpdatedDate, falling back to CreatedDate; the lower
                // bound is cut to midnight of its day.
                var from = query.LastActionFrom.Value.Date;
                docs = docs.Where(x => (x.UpdatedDate ?? x.CreatedDate) >= from).ToList();
            }

            if (query.LastActionTo.HasValue)
            {
                // Moves the upper bound to the last tick of its day, so any time given for To
                // still includes the whole day.
                var to = query.LastActionTo.Value.Date.AddDays(1).AddTicks(-1);
                docs = docs.Where(x => (x.UpdatedDate ?? x.CreatedDate) <= to).ToList();
            }

            if (!string.IsNullOrWhiteSpace(query.SdpQuery))
            {
                // Labels are built only for the documents still in the list; documents without an
                // SDP code never match.
                var sdpMap = await BuildSdpMapAsync(docs);
                var sdpTerm = query.SdpQuery.Trim();
                docs = docs.Where(doc =>
                    doc.SdpCodeId.HasValue &&
                    sdpMap.TryGetValue(doc.SdpCodeId.Value, out var sdpLabel) &&
                    sdpLabel.Contains(sdpTerm, StringComparison.CurrentCultureIgnoreCase)).ToList();
            }

            // This limit is checked only here, after the earlier filters and the SDP lookup have
            // already run.
            if (query.Criteria.Count > 20)
                throw new InvalidOperationException("En fazla 20 arama kriteri tanımlanabilir.");

            List<Guid> documentIds = [.. docs.Select(x => x.Id)];
            bool hasTextQuery = !string.IsNullOrWhiteSpace(query.Query);
            bool hasCriteria = query.Criteria.Count > 0;

            // The search index is loaded only for text queries; otherwise the empty map gives
            // MapListToDtosAsync and the excerpt step nothing to look up.
            Dictionary<Guid, DocumentSearchIndex> searchIndexMap = hasTextQuery
                ? await BuildSearchIndexMapAsync(documentIds)
                : [];

            Dictionary<Guid, List<DocumentMetadataSearchItemDto>> metadataSearchMap = (hasTextQuery || hasCriteria)
                ? await BuildMetadataSearchMapAsync(documentIds)
                : [];

            // Versions are loaded only when VersionScope is "All" (ignoring case) and there is
            // text or criteria to test, grouped per document.
            Dictionary<Guid, List<DocumentVersion>> versionMap = string.Equals(query.VersionScope, "All", StringComparison.OrdinalIgnoreCase) && (hasTextQuery || hasCriteria)
                ? (await _uow.DocumentVersions.FindAsync(x => documentIds.Contains(x.DocumentId))).GroupBy(x => x.DocumentId).ToDictionary(x => x.Key, x => x.ToList())
                : [];

            if (hasTextQuery)
            {
                var term = query.Query.Trim();
                // A document passes if MatchesQuery accepts its current data, with null passed for
                // missing index or metadata entries, or if any of its versions contains the term.
                docs = docs.Where(doc =>
                    MatchesQuery(doc,
                        term,
                        searchIndexMap.TryGetValue(doc.Id, out var searchIndex) ? searchIndex : null,
                        metadataSearchMap.TryGetValue(doc.Id, out var metadataItems) ? metadataItems : null) ||
                    (versionMap.TryGetValue(doc.Id, out var versions) && versions.Any(x => VersionContains(x, term)))).ToList();
            }

            if (hasCriteria)
            {
                // Only "Or" (ignoring case) selects OR; any other value, including null, means
                // AND.
                bool useOr = string.Equals(query.LogicalOperator, "Or", StringComparison.OrdinalIgnoreCase);
                docs = docs.Where(doc =>
                {
                    metadataSearchMap.TryGetValue(doc.Id, out var metadataItems);
                    versionMap.TryGetValue(doc.Id, out var versions);
                    if (useOr)
                    {
                        // In OR mode, one criterion matching either the current document or any
                        // version is enough.
                        return query.Criteria.Any(c =>
                            MatchesCriterion(doc, metadataItems, c) ||
                            (versions != null && versions.Any(v => MatchesVersionCriterion(doc, v, c))));
                    }
                    // In AND mode, all criteria must hold on the current document or all on one
                    // single version. For example, if A matches only the current document and B
                    // matches only version 2, the document fails.
                    return query.Criteria.All(c => MatchesCriterion(doc, metadataItems, c)) ||
                           (versions != null && versions.Any(v => query.Criteria.All(c => MatchesVersionCriterion(doc, v, c))));
                }).ToList();
            }

            // The result list is built in this order, so result[i] belongs to orderedDocuments[i];
            // the excerpt loop relies on that.
            var orderedDocuments = docs.OrderByDescending(x => x.CreatedDate).ToList();
            var result = await MapListToDtosAsync(orderedDocuments, searchIndexMap);

            if (hasTextQuery)
            {
                var term = query.Query.Trim();
                for (var i = 0; i < orderedDocuments.Count; i++)
                {
                    var doc = orderedDocuments[i];
                    searchIndexMap.TryGetValue(doc.Id, out var searchIndex);
                    metadataSearchMap.TryGetValue(doc.Id, out var metadataItems);
                    // Replaces each DTO with a copy that carries the match excerpt.
                    result[i] = result[i] with
                    {
                        SearchMatchExcerpt = BuildSearchMatchExcerpt(doc, searchIndex, metadataItems, term)
                    };
                }
            }

            return result;
        }

        /// <summary>
        /// Maps documents one at a time, in input order, adding the search index entry when one
        /// exists.
        /// </summary>
        private async Task<List<DocumentDto>> MapListToDtosAsync(
            IReadOnlyCollection<Document> documents,
            IReadOnlyDictionary<Guid, DocumentSearchIndex> searchIndexMap)
        {
            var list = new List<DocumentDto>();
            foreach (var doc in documents)
            {
                searchIndexMap.TryGetValue(doc.Id, out var searchIndex);
                list.Add(await MapToDto(doc, searchIndex));
            }

            return list;
        }

        private static bool IsCompletedStatus(DocumentStatus status)
        {
            // Signed, Rejected, Cancelled and Archived count as completed; every other status is
            // still open.
            return status is DocumentStatus.Signed or DocumentStatus.Rejected or DocumentStatus.Cancelled or DocumentStatus.Archived;
        }

        private async Task<Dictionary<Guid, string>> BuildSdpMapAsync(IEnumerable<Document> docs)
        {
            // Ids are de-duplicated, and an empty list returns early without a database query.
            List<Guid> sdpIds = [.. docs.Where(x => x.SdpCodeId.HasValue).Select(x => x.SdpCodeId.Value).Distinct()];

            if (sdpIds.Count == 0)
            {
                return [];
            }

            var sdpCodes = await _uow.SdpCodes.FindAsync(x => sdpIds.Contains(x.Id));
            // The label joins the non-blank parts of Code and Name with " - ". For example, code
            // "A1" and name "Letters" give "A1 - Letters", and a blank name gives just "A1".
            return sdpCodes.ToDictionary(x => x.Id, x => string.Join(" - ", new[] { x.Code, x.Name }.Where(v => !string.IsNullOrWhiteSpace(v))));
        }

        public async Task<IEnumerable<DocumentDto>> GetAllAsync()
        {
            // Applies no owner, position or archive filtering; it only orders the documents newest
            // first.
            var docs = await _uow.Documents.GetAllAsync();
            var result = new List<DocumentDto>();
            foreach (var doc in docs.OrderByDescending(x => x.CreatedDate))
            {
                result.Add(await MapToDto(doc));
            }

            return result;
        }

        public async Task<bool> CanViewDocumentAsync(Guid documentId, Guid currentUserId, bool hasDocumentViewAllPermission)
        {
            var document = await _uow.Documents.GetByIdAsync(documentId);
            if (document == null)
            {
                return false;
            }

            // The active position is taken only when the current actor's effective user is the
            // user being checked. Otherwise it stays null, and every position comparison below
            // then passes.
            Guid? activePositionId = null;
            try
            {
                var context = await _userActorService.GetCurrentAsync();
                if (context.EffectiveUserId == currentUserId)
                {
                    activePositionId = context.ActiveUserPositionId;
                }
            }
            catch (InvalidOperationException)
            {
            }

            // This archive restriction runs before the permission checks, so it denies access even
            // when the user has view-all permission.
            if (document.Status == DocumentStatus.Archived
                && activePositionId.HasValue
                && _activePositionService != null)
            {
                var grants = await _activePositionService.GetResourceGrantsAsync(activePositionId.Value);
                if (grants.ArchiveAccessMode == PositionResourceAccessMode.Restricted
                    && (!document.ArchiveLocationId.HasValue || !grants.ArchiveLocationIds.Contains(document.ArchiveLocationId.Value)))
                {
                    return false;
                }
            }

            // View-all permission grants access outright. A creator is allowed unless both the
            // document's owner position and the active position are set and differ.
            if (hasDocumentViewAllPermission ||
                (IsDocumentCreator(document, currentUserId) &&
                 (!document.OwnerUserPositionId.HasValue || !activePositionId.HasValue || document.OwnerUserPositionId == activePositionId)))
            {
                return true;
            }

            // Bazı kullanıcılar yalnızca ElectronicSigner/DistributionReceiver rolüyle çalışır.
            // Döküman atamaları (imza/dağıtım) yapıldığında bu kullanıcılar görüntüleyebilmeli.
            if (!document.PreparationMode.IsPhysical())
            {
                // Signatories are checked only for non-physical documents and may match as the
                // assigned user or as the user who acted.
                var signatory = await _uow.DocumentSignatories.FirstOrDefaultAsync(x =>
                    x.DocumentId == documentId
                    && (x.UserId == currentUserId || x.ActedByUserId == currentUserId)
                    && (!x.TargetUserPositionId.HasValue || !activePositionId.HasValue || x.TargetUserPositionId == activePositionId));
                if (signatory != null) return true;
            }

            // A route counts for its target user or for the user who created it, with the same
            // position rule.
            var route = await _uow.DocumentRoutes.FirstOrDefaultAsync(x =>
                x.DocumentId == documentId
                && (x.TargetUserId == currentUserId || x.CreatedByUserId == currentUserId)
                && (!x.TargetUserPositionId.HasValue || !activePositionId.HasValue || x.TargetUserPositionId == activePositionId));
            if (route != null) return true;

            // A signature counts for the signer or the acting user, compared against the
            // signature's own position.
            var signature = await _uow.DocumentSignatures.FirstOrDefaultAsync(x =>
                x.DocumentId == documentId
                && (x.UserId == currentUserId || x.ActingUserId == currentUserId)
                && (!x.UserPositionId.HasValue || !activePositionId.HasValue || x.UserPositionId == activePositionId));
            if (signature != null) return true;
            // Distribution is the last check and has no position condition.
            var distribution = await _uow.DocumentDistributions.FirstOrDefaultAsync(x =>
                x.DocumentId == documentId && x.UserId == currentUserId);
            return distribution != null;
        }
    }
}
